/*
 * Checks how MainForm's preset box drives the convert labels and the two transfer check boxes.
 * Presets.Name turns a target such as ipod into the display name read from preset.xml, and
 * SelectPreset selects that name, which is what the form reacts to.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
	public class PresetTests : MainFormTest
	{
		string Label(string name)
		{
			return Control<Label>(name).Text;
		}

		[Fact]
		public void ChoosingAPresetShowsItsValues()
		{
			// The box must list exactly these four presets, in this order by target.
			Assert.Equal(new[] { Presets.Name("ipod"), Presets.Name("walkman"), Presets.Name("mp3"), Presets.Name("other") },
				Control<ComboBox>("cbPreset").Items.Cast<string>());

			SelectPreset("ipod");
			Assert.Equal("サイズ：320x240", Label("lblSize_Convert"));
			Assert.Equal("動画ﾌﾚｰﾑﾚｰﾄ：30fps", Label("lblFrameRate_Convert"));
			Assert.Equal("動画ﾋﾞｯﾄﾚｰﾄ：768kbps", Label("lblVideoBitRate_Convert"));
			Assert.Equal("音声ｻﾝﾌﾟﾘﾝｸﾞﾚｰﾄ：44100Hz", Label("lblSamplingFrequency_Convert"));
			Assert.Equal("音声ﾋﾞｯﾄﾚｰﾄ：128kbps", Label("lblAudioBitRate_Convert"));

			// Sound only: no size, frame rate or video bit rate.
			SelectPreset("mp3");
			Assert.Equal("サイズ：-", Label("lblSize_Convert"));
			Assert.Equal("動画ﾌﾚｰﾑﾚｰﾄ：-", Label("lblFrameRate_Convert"));
			Assert.Equal("動画ﾋﾞｯﾄﾚｰﾄ：-", Label("lblVideoBitRate_Convert"));
			Assert.Equal("音声ﾋﾞｯﾄﾚｰﾄ：128kbps", Label("lblAudioBitRate_Convert"));

			// Converted unscaled: no size, but a frame rate.
			SelectPreset("other");
			Assert.Equal("サイズ：-", Label("lblSize_Convert"));
			Assert.Equal("動画ﾌﾚｰﾑﾚｰﾄ：15fps", Label("lblFrameRate_Convert"));
		}

		[Fact]
		public void TheTransferBoxesFollowTheTarget()
		{
			CheckBox iTunes = Control<CheckBox>("chkRegistiTunes");
			CheckBox walkman = Control<CheckBox>("chkSaveWalker");

			// Without a capture area neither box can be chosen.
			SelectPreset("other");
			Assert.False(iTunes.Enabled);
			Assert.False(walkman.Enabled);

			// Once a 320x240 area is given, the enabled boxes depend on the target: ipod and mp3
			// enable only chkRegistiTunes, walkman only chkSaveWalker, and other enables both.
			SetArea(0, 0, 320, 240);
			foreach (var expected in new[] { new { Target = "ipod", iTunes = true, Walkman = false }, new { Target = "walkman", iTunes = false, Walkman = true },
				new { Target = "mp3", iTunes = true, Walkman = false }, new { Target = "other", iTunes = true, Walkman = true } })
			{
				SelectPreset(expected.Target);
				Assert.Equal(expected.iTunes, iTunes.Enabled);
				Assert.Equal(expected.Walkman, walkman.Enabled);
			}
		}
	}
}
