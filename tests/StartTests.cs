using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Caprow.exe as a program of its own: the launcher argument and the first-run registration
	/// end the process, so they are tried from outside. Each start has a home of its own, so
	/// IsAxRegistered is false and the first run registers through AxReg.exe.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void StartsOnlyWithTheLauncherArgument()
		{
			Assert.Equal(1, Ui.Exit(Ui.Start("mono", "Caprow.exe", home: Ui.TempFolder())));

			// After the registration the main window is up, and Enter on it ends nothing.
			Assert.Null(StartAndPressEnter(Ui.ProgramFolder));
		}

		[Fact]
		public void EndsAfterItsMessageWhenRegistrationFails()
		{
			// A program folder without the filter, so regsvr32 and with it AxReg.exe fail.
			string folder = Ui.TempFolder();
			foreach (string file in Directory.GetFiles(Ui.ProgramFolder))
			{
				File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
			}
			File.Delete(Path.Combine(folder, "UScreenCapture.ax"));

			Assert.Equal(1, StartAndPressEnter(folder));
		}

		/// <summary>
		/// Starts Caprow.exe melretra from the folder, waits for its first window, the main window
		/// or the message box, and presses Enter on it, which the message box's OK takes. Gives the exit
		/// code, or null while it is still up. (xdotool matches no Japanese titles.)
		/// </summary>
		static int? StartAndPressEnter(string folder)
		{
			string[] before = VisibleWindows();
			var caprow = Ui.Start("mono", "Caprow.exe melretra", folder, Ui.TempFolder());
			try
			{
				string window = null;
				Assert.True(Ui.WaitFor(() => (window = VisibleWindows().Except(before).FirstOrDefault()) != null));
				Thread.Sleep(1000);
				Assert.Equal(0, Ui.Exit(Ui.Start("xdotool", "windowfocus " + window + " key Return")));
				return caprow.WaitForExit(5000) ? caprow.ExitCode : (int?)null;
			}
			finally
			{
				if (!caprow.HasExited)
				{
					caprow.Kill();
				}
			}
		}

		static string[] VisibleWindows()
		{
			return Ui.Start("xdotool", "search --onlyvisible --name .").StandardOutput.ReadToEnd().Split('\n');
		}
	}
}
