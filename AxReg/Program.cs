/*
 * Silently registers UScreenCapture.ax, found beside the running executable, with regsvr32 and
 * reports the outcome through the process exit code. Main exits 1 unless the first argument is
 * "melretra", then exits 0 only if regsvr32 returned 0; any other code or exception gives 1.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;


namespace AxReg
{
    class Program
    {
        const string CAPTURE_AX_FILE_NAME = "UScreenCapture.ax";

        /// <summary>
        /// 授权批处理
        /// </summary>
        /// <param name="args">可以为：melretra</param>
        static void Main(string[] args)
        {
			// The comparison is case-sensitive, and a failed check exits before regsvr32 is ever
			// started.
			if(args.Length < 1 || !args[0].Equals("melretra"))
			{
                //注册 UScreenCapture.ax文件失败
                Environment.Exit(1);
			}
            try
			{
                string result = RegisterAxFile();
                if (!result.Equals("0"))
                {
                    // A non-zero regsvr32 code is turned into an exception, so it reaches the same
                    // exit 1 as a launch failure.
                    throw new Exception();
                }

            }
            catch
			{
                //注册 UScreenCapture.ax文件失败，可能没有权限
                Environment.Exit(1);
            }
            Environment.Exit(0);

        }

        private static string RegisterAxFile()
        {
            string sCurrentPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            string sAxFileName = sCurrentPath + "\\" + CAPTURE_AX_FILE_NAME;
            // /s suppresses regsvr32 dialogs, and the quotes keep a path containing spaces as one
            // argument.
            string arguments = "/s \"" + sAxFileName + "\"";

            Process process = new Process();
            process.StartInfo.FileName = "regsvr32.exe";
            process.StartInfo.Arguments = arguments;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.Start();
            process.WaitForExit();
            string result = process.ExitCode.ToString();
            process.Close();
            return result;
        }
    }
}
