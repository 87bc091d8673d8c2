/*
 * Runs whole recordings through MainForm and checks their results: the messages the form shows,
 * the streams of the converted files as ffprobe reads them, the copies placed in transfer folders,
 * and the refusals given before a start. Record sets a 400x240 area, picks a preset and a transfer
 * box, starts, pumps the window thread for two seconds and ends. After that, the tests wait up to
 * a minute for the form's message. Other tests set the form's private paths and call
 * RewriteAVIInfo or ConvertProcess_Exited directly on prepared files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Caprow;
using Xunit;

namespace Tests
{
	public class RecordTests : MainFormTest
	{
		const string Success = "キャプチャが正常に完了しました。";

		/// <summary>
		/// Records a 400x240 area for two seconds with ③ and stops it with ⑤.
		/// </summary>
		void Record(string target, string transfer)
		{
			// Left 100 to right 500 and top 100 to bottom 340 give the 400x240 area.
			SetArea(100, 100, 500, 340);
			SelectPreset(target);
			if (transfer != null)
			{
				Control<CheckBox>(transfer).Checked = true;
			}
			Ui.Call(Form, "btnStart_Click", null, null);
			// Right after the start the form must report that it is not completed;
			// MainFormTest.Dispose relies on the same check to call Complete.
			Assert.False(MainForm.IsCompleted());
			Ui.Pump(2000);
			Ui.Call(Form, "btnEnd_Click", null, null);
		}

		string ConvertedFile(string folder, string extension)
		{
			// The name is convert_ plus the form's _fileSuffix, so it can only be built after a
			// recording has set that suffix.
			return Path.Combine(folder, "convert_" + Ui.Get<string>(Form, "_fileSuffix") + "." + extension);
		}

		static string Streams(string file)
		{
			// ffprobe prints one compact line per stream with only the named fields, for example
			// stream|codec_name=mp3|sample_rate=44100, and the tests match this output as text.
			var probe = Ui.Start("ffprobe", "-v error -show_entries stream=codec_name,width,height,sample_rate -of compact \"" + file + "\"");
			return probe.StandardOutput.ReadToEnd();
		}

		[Fact]
		public void ConvertsScaledAndPaddedToThePresetSizeForITunes()
		{
			Record("ipod", "chkRegistiTunes");

			Assert.True(Ui.WaitFor(() => Messages.Count > 0, 60000));
			Assert.Equal(new[] { Success }, Messages);
			string converted = ConvertedFile(Ui.ProgramFolder, "mp4");
			// The 400x240 area scaled to a width of 320 would be 320x192, so a 320x240 video shows
			// that padding was added up to the preset size.
			Assert.Contains("codec_name=mpeg4|width=320|height=240", Streams(converted));
			Assert.Contains("codec_name=aac|sample_rate=44100", Streams(converted));
			// The converted file must also be copied, under the same name, into the library folder
			// under the user's MyMusic folder.
			Assert.True(File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "iTunes Library", Path.GetFileName(converted))));
		}

		[Fact]
		public void EndsTheProgressWhenTheConversionEndsBeforeItStarts()
		{
			// The window thread is held where ⑤ disables the form for the conversion, until
			// ffmpeg has ended and its Exited handler has set the stop flag.
			Form.EnabledChanged += delegate
			{
				if (!Form.Enabled)
				{
					System.Threading.SpinWait.SpinUntil(() => Ui.Get<bool>(Form, "_stopProgress"), 30000);
				}
			};
			// hung records that the test had to stop the progress itself; the timer checks every
			// 100 ms whether a ProgressWindow is still open more than five seconds after the first
			// message.
			bool hung = false;
			System.Diagnostics.Stopwatch sinceMessage = null;
			using (Timer watch = new Timer { Interval = 100 })
			{
				watch.Tick += delegate
				{
					// The stopwatch is started once, at the first tick that sees a message, and is
					// kept after that.
					sinceMessage = sinceMessage ?? (Messages.Count > 0 ? System.Diagnostics.Stopwatch.StartNew() : null);
					if (sinceMessage != null && sinceMessage.ElapsedMilliseconds > 5000 && Application.OpenForms.OfType<ProgressWindow>().Any())
					{
						// Still open: the test stops the progress itself, so that it fails and goes on.
						hung = true;
						Ui.Set(Form, "_stopProgress", true);
					}
				};
				watch.Start();
				// Record runs inside the using block, so the timer ticks while Record pumps the
				// window thread.
				Record("mp3", "chkRegistiTunes");
			}
			Assert.False(hung, "the progress window stayed open after the conversion ended");
			Assert.True(Ui.WaitFor(() => Messages.Count > 0, 60000));
			Assert.Equal(new[] { Success }, Messages);
		}

		[Fact]
		public void RecordsSoundOnlyToMp3()
		{
			Record("mp3", "chkRegistiTunes");

			Assert.True(Ui.WaitFor(() => Messages.Count > 0, 60000));
			Assert.Equal(new[] { Success }, Messages);
			// A sound-only file has a single stream, so the whole trimmed ffprobe output is
			// compared.
			Assert.Equal("stream|codec_name=mp3|sample_rate=44100", Streams(ConvertedFile(Ui.ProgramFolder, "mp3")).Trim());
		}

		[Fact]
		public void PutsTheThumbnailAndTheFileOnTheWalkman()
		{
			// Under Mono the only drive is "/", so /MP_ROOT and /VIDEO make it a WALKMAN.
			Directory.CreateDirectory("/MP_ROOT");
			Directory.CreateDirectory("/VIDEO");
			try
			{
				Record("walkman", "chkSaveWalker");

				Assert.True(Ui.WaitFor(() => Messages.Count > 0, 60000));
				Assert.Equal(new[] { Success }, Messages);
				// The walkman preset writes both files to /VIDEO: a 160x96 thumbnail and a 320x180
				// video.
				Assert.Contains("width=160|height=96", Streams(ConvertedFile("/VIDEO", "jpg")));
				Assert.Contains("codec_name=mpeg4|width=320|height=180", Streams(ConvertedFile("/VIDEO", "mp4")));
			}
			finally
			{
				// Both folders sit at the filesystem root, so they are removed even when an
				// assertion fails; otherwise later tests, such as SaysSoWhenNoWalkmanIsConnected,
				// would find a device.
				Directory.Delete("/MP_ROOT", true);
				Directory.Delete("/VIDEO", true);
			}
		}

		[Fact]
		public void SaysSoWhenNoWalkmanIsConnected()
		{
			Record("walkman", "chkSaveWalker");

			// With no device folders present, exactly one error message is shown and the capture
			// file is expected to be gone.
			Assert.Single(Messages);
			Assert.StartsWith("キャプチャの完了時にエラーが発生しました。WALKMANが認識できませんでした。", Messages[0]);
			Assert.False(File.Exists(Ui.Get<string>(Form, "_captureFilePath")));
		}

		[Fact]
		public void RefusesToCloseWhileRecordingAndDropsTheRecordingWhenSavingIsCancelled()
		{
			// The save folder setting is emptied and saved first, so the reload at the end can
			// show that closing the form wrote the new value back.
			Ui.Set(Ui.Settings, "FileSaveDirPath_No_iTunes", "");
			Ui.Call(Ui.Settings, "Save");
			SetArea(100, 100, 500, 340);
			SelectPreset("other");
			Ui.Call(Form, "btnStart_Click", null, null);
			// Closing during a recording must leave the form open.
			Form.Close();
			Assert.False(Form.IsDisposed);

			// ⑤ asks where to save; the dialog is cancelled.
			Ui.Call(Form, "btnEnd_Click", null, null);
			Assert.Empty(Messages);
			Assert.False(File.Exists(Ui.Get<string>(Form, "_captureFilePath")));
			Assert.True(Control<Button>("btnStart").Enabled);

			// Closing now saves the settings, such as the folder of the last saved file.
			Ui.Set(Ui.Settings, "FileSaveDirPath_No_iTunes", Ui.ProgramFolder);
			Form.Close();
			Assert.True(Form.IsDisposed);
			Ui.Call(Ui.Settings, "Reload");
			Assert.Equal(Ui.ProgramFolder, Ui.Get<string>(Ui.Settings, "FileSaveDirPath_No_iTunes"));
		}

		[Fact]
		public void RefusesToStartWithoutWhatTheRecordingNeeds()
		{
			Rectangle screen = Screen.PrimaryScreen.Bounds;
			// Each row leaves one thing wrong and expects its own message: no preset, no area, an
			// area past the primary screen's right edge, a height of 340 − 100 … no, 259 − 100 =
			// 159, which is under 160, a 400x200 area smaller than the 320x240 preset, and both
			// transfer boxes checked.
			var refusals = new[]
			{
				new { Target = (string)null, Area = new[] { 100, 100, 500, 340 }, Both = false, Message = "プリセットを選択してください" },
				new { Target = "ipod", Area = (int[])null, Both = false, Message = "キャプチャ範囲を選択してください" },
				new { Target = "ipod", Area = new[] { screen.Right - 300, 100, screen.Right + 100, 340 }, Both = false, Message = "プライマリスクリーン範囲外のキャプチャには対応していません" },
				new { Target = "ipod", Area = new[] { 100, 100, 500, 259 }, Both = false, Message = "縦横160px以上のサイズで範囲を指定してください" },
				new { Target = "ipod", Area = new[] { 100, 100, 500, 300 }, Both = false, Message = "キャプチャ範囲のサイズはプリセットの変換サイズ以上になるように設定してください" },
				new { Target = "other", Area = new[] { 100, 100, 500, 340 }, Both = true, Message = "｢iTunesに転送｣と｢WALKMANに転送｣は、どちらか片方だけを選択してください。" },
			};
			foreach (var refusal in refusals)
			{
				Messages.Clear();
				if (refusal.Area != null)
				{
					SetArea(refusal.Area[0], refusal.Area[1], refusal.Area[2], refusal.Area[3]);
				}
				else
				{
					// The area is zeroed and the right box emptied, so the empty-area refusal
					// comes first and not the size check.
					SetArea(0, 0, 0, 0);
					Control<TextBox>("txtRight").Text = "";
				}
				// The selection is reset on every round, so a preset from the row before cannot
				// carry over.
				Control<ComboBox>("cbPreset").SelectedIndex = -1;
				if (refusal.Target != null)
				{
					SelectPreset(refusal.Target);
				}
				Control<CheckBox>("chkRegistiTunes").Checked = refusal.Both;
				Control<CheckBox>("chkSaveWalker").Checked = refusal.Both;

				Ui.Call(Form, "btnStart_Click", null, null);
				Assert.Equal(new[] { refusal.Message }, Messages);
				// Every refusal must leave the form completed, so nothing is running when the next
				// row starts.
				Assert.True(MainForm.IsCompleted());
			}
		}

		[Fact]
		public void RewritesTheAviHeaderToTheFramesRecorded()
		{
			string capture = Path.GetTempFileName();
			byte[] header = new byte[200];
			// The file holds 66666 at offset 32, 100 at 48 and 50 at 140, each as the four bytes
			// BitConverter writes for a uint.
			BitConverter.GetBytes(66666u).CopyTo(header, 32);
			BitConverter.GetBytes(100u).CopyTo(header, 48);
			BitConverter.GetBytes(50u).CopyTo(header, 140);
			File.WriteAllBytes(capture, header);
			Ui.Set(Form, "_captureFilePath", capture);

			Ui.Call(Form, "RewriteAVIInfo");

			header = File.ReadAllBytes(capture);
			// Expected after the rewrite: offset 32 becomes 66666 × 100 / 50 = 133332, offset 48
			// takes the 50 from offset 140, offset 128 repeats 133332, and offset 132 holds
			// 1000000.
			Assert.Equal(133332u, BitConverter.ToUInt32(header, 32));
			Assert.Equal(50u, BitConverter.ToUInt32(header, 48));
			Assert.Equal(133332u, BitConverter.ToUInt32(header, 128));
			Assert.Equal(1000000u, BitConverter.ToUInt32(header, 132));
		}

		[Fact]
		public void ReportsAMissingOrEmptyConversion()
		{
			string converted = Path.GetTempFileName();
			// First the converted path does not exist, then it names the empty temp file; both
			// must give the same single error message.
			foreach (bool empty in new[] { false, true })
			{
				Messages.Clear();
				Ui.Set(Form, "_captureFilePath", Path.GetTempFileName());
				Ui.Set(Form, "_convertFilePath", empty ? converted : converted + ".missing");

				// The exited handler is called directly, without running any conversion.
				Ui.Call(Form, "ConvertProcess_Exited", null, EventArgs.Empty);

				Assert.Equal(new[] { "ファイルコンバート時にエラーが発生しました。ファイルコンバートに失敗しました。\n" }, Messages);
			}
		}
	}
}
