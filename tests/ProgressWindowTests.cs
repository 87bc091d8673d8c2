using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Caprow;
using Xunit;

namespace Tests
{
	public class ProgressWindowTests
	{
		readonly MainForm _form = new MainForm();

		/// <summary>
		/// MainForm.Progress on a pool thread against a modal ProgressWindow, as btnEnd_Click
		/// runs them; the stop flag is set after the given time, as ConvertProcess_Exited does.
		/// </summary>
		ProgressWindow RunUntilStopped(int milliseconds)
		{
			ProgressWindow window = new ProgressWindow();
			Ui.Set(_form, "_stopProgress", milliseconds < 0);
			ThreadPool.QueueUserWorkItem(state => Ui.Call(_form, "Progress", state), window);
			using (new System.Threading.Timer(_ => Ui.Set(_form, "_stopProgress", true), null, milliseconds, Timeout.Infinite))
			{
				window.ShowDialog();
			}
			return window;
		}

		[Fact]
		public void RunsUntilTheConversionEnds()
		{
			using (ProgressWindow window = RunUntilStopped(1000))
			{
				Assert.Equal("コンバート処理を実行しています...", Ui.Get<Label>(window, "lblText").Text);
				Assert.True(Ui.Get<ProgressBar>(window, "progressBar").Value > 0);
			}
		}

		[Fact]
		public void ClosesWhenTheConversionEndedBeforeItShowed()
		{
			using (ProgressWindow window = RunUntilStopped(-1))
			{
				Assert.False(window.Visible);
			}
		}

		[Fact]
		public void ClosesOnceTheResultMessageIsClosed()
		{
			// The result message is open on the main window, shown from another thread as
			// ShowMessage does, when the conversion ends and End reaches the window.
			GC.KeepAlive(_form.Handle);
			ProgressWindow window = new ProgressWindow();
			Ui.Set(_form, "_stopProgress", false);
			ThreadPool.QueueUserWorkItem(state => Ui.Call(_form, "Progress", state), window);
			ThreadPool.QueueUserWorkItem(_ => Ui.Call(_form, "ShowMessage", "キャプチャが正常に完了しました。"));
			Form message = null;
			Stopwatch sinceStop = null, sinceClosed = null;
			bool hung = false;
			using (System.Windows.Forms.Timer steps = new System.Windows.Forms.Timer { Interval = 100 })
			{
				steps.Tick += delegate
				{
					message = message ?? Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
					if (message != null && sinceStop == null)
					{
						Ui.Set(_form, "_stopProgress", true);
						sinceStop = Stopwatch.StartNew();
					}
					else if (sinceClosed == null && sinceStop != null && sinceStop.ElapsedMilliseconds > 1000)
					{
						message.Close();
						sinceClosed = Stopwatch.StartNew();
					}
					else if (sinceClosed != null && sinceClosed.ElapsedMilliseconds > 5000)
					{
						// Still open: the test ends the dialog itself, so that it fails and goes on.
						hung = true;
						window.Close();
					}
				};
				steps.Start();
				window.ShowDialog();
			}
			Assert.False(hung, "the progress window stayed open after the message");
			Assert.False(window.Visible);
			window.Dispose();
		}
	}
}
