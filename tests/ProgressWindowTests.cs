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
	}
}
