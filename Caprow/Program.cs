using System;
using System.Windows.Forms;

namespace Caprow
{
	static class Program
	{
		/// <summary>
		/// MainForm_Load reads the launcher argument itself.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
