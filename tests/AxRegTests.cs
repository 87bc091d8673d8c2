using System.IO;
using Xunit;

namespace Tests
{
	public class AxRegTests
	{
		[Fact]
		public void RegistersTheFilterBesideIt()
		{
			Assert.Equal(0, Ui.Exit(Ui.Start("mono", "AxReg.exe melretra")));

			// Started from another folder that has no filter beside it, regsvr32 cannot load it.
			string folder = Ui.TempFolder();
			File.Copy(Path.Combine(Ui.ProgramFolder, "AxReg.exe"), Path.Combine(folder, "AxReg.exe"));
			Assert.Equal(1, Ui.Exit(Ui.Start("mono", Path.Combine(folder, "AxReg.exe") + " melretra")));
		}

		[Fact]
		public void RefusesWithoutTheLauncherArgument()
		{
			Assert.Equal(1, Ui.Exit(Ui.Start("mono", "AxReg.exe")));
			Assert.Equal(1, Ui.Exit(Ui.Start("mono", "AxReg.exe other")));
		}
	}
}
