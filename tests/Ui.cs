/*
 * Test support. Ui reaches the program's members by reflection, pumps the window thread and starts
 * outside programs. MainFormTest builds a shown MainForm for each test and records and closes its
 * dialogs, and Presets looks up preset names. xUnit creates a new instance of each MainFormTest
 * subclass for every test and calls Dispose afterwards; Dispose completes, closes and disposes
 * that form. The form's static capture frame and the user settings are shared program state, so
 * parallel test runs are turned off for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Caprow;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Reaches the program's private members, pumps the window thread, and starts programs of
	/// the program folder (the tests run from it).
	/// </summary>
	static class Ui
	{
		/// <summary>
		/// Covers public and non-public, instance and static members, so private fields and event
		/// handlers can be reached by name.
		/// </summary>
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static readonly string ProgramFolder = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);

		public static object Call(object target, string name, params object[] args)
		{
			// The method is matched by name and parameter count, so Single throws when no overload
			// or more than one overload matches.
			MethodInfo method = target.GetType().GetMethods(Members).Single(m => m.Name == name && m.GetParameters().Length == args.Length);
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				// The exception thrown inside the invoked method is rethrown so the test reports
				// it rather than the reflection wrapper; its stack trace starts again here.
				throw e.InnerException;
			}
		}

		public static T Get<T>(object target, string name)
		{
			// A field of that name wins over a property; if neither exists, GetProperty returns
			// null and the call throws.
			FieldInfo field = target.GetType().GetField(name, Members);
			if (field != null)
			{
				return (T)field.GetValue(target);
			}
			return (T)target.GetType().GetProperty(name, Members).GetValue(target);
		}

		public static void Set(object target, string name, object value)
		{
			FieldInfo field = target.GetType().GetField(name, Members);
			if (field != null)
			{
				field.SetValue(target, value);
			}
			else
			{
				target.GetType().GetProperty(name, Members).SetValue(target, value);
			}
		}

		/// <summary>
		/// Caprow's user settings (Properties.Settings.Default).
		/// </summary>
		public static object Settings
		{
			get { return typeof(MainForm).Assembly.GetType("Caprow.Properties.Settings").GetProperty("Default").GetValue(null); }
		}

		public static bool WaitFor(Func<bool> condition, int milliseconds = 30000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.ElapsedMilliseconds > milliseconds)
				{
					return false;
				}
				// The condition is checked before each pump, so one that already holds returns at
				// once. Between checks, DoEvents runs pending window messages, timers and handlers
				// on this thread, so conditions that depend on the form can become true.
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return true;
		}

		public static void Pump(int milliseconds)
		{
			// The condition never holds, so WaitFor pumps for the whole time and then returns
			// false, which is ignored here.
			WaitFor(() => false, milliseconds);
		}

		public static Process Start(string file, string arguments, string folder = null, string home = null)
		{
			ProcessStartInfo info = new ProcessStartInfo(file, arguments);
			// Shell execution must be off for standard output to be redirected, and Streams reads
			// that output.
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.WorkingDirectory = folder ?? ProgramFolder;
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			if (home != null)
			{
				info.EnvironmentVariables["HOME"] = home;
			}
			return Process.Start(info);
		}

		public static int Exit(Process process, int milliseconds = 60000)
		{
			// A program still running after the timeout fails the test instead of returning an
			// exit code.
			Assert.True(process.WaitForExit(milliseconds), "the program did not end");
			return process.ExitCode;
		}

		public static string TempFolder()
		{
			// The folder has a random name under the temp path and is created empty.
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			return folder;
		}
	}

	/// <summary>
	/// A shown MainForm as MainForm_Load leaves it, without the launcher checks of MainForm_Load
	/// (they end the test runner: see StartTests); every message box and file dialog it opens is
	/// recorded and closed at once.
	/// </summary>
	public abstract class MainFormTest : IDisposable
	{
		protected readonly MainForm Form = new MainForm();
		protected readonly List<string> Messages = new List<string>();
		readonly System.Windows.Forms.Timer _closer = new System.Windows.Forms.Timer();

		protected MainFormTest()
		{
			// Builds a delegate equal to the MainForm_Load handler on this form, which lets -=
			// remove the handler the form subscribed itself.
			Form.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), Form, "MainForm_Load");
			_closer.Interval = 50;
			// The timer ticks on the window thread whenever it is pumped, also inside a modal
			// dialog's own loop, so every 50 ms open dialogs are recorded and closed and do not
			// block the test.
			_closer.Tick += delegate { CloseDialogs(); };
			_closer.Start();
			Form.Show();
			// LoadPreset and ChangeEnable stand in for the parts of MainForm_Load the tests need;
			// EnableStatus is a non-public nested enum, so its Normal value is parsed by name.
			Ui.Set(Ui.Settings, "FileSaveDirPath_iTunes", Ui.ProgramFolder);
			Ui.Call(Form, "LoadPreset");
			Ui.Call(Form, "ChangeEnable", Enum.Parse(Form.GetType().GetNestedType("EnableStatus", BindingFlags.NonPublic), "Normal"));
		}

		void CloseDialogs()
		{
			foreach (Form dialog in Application.OpenForms.Cast<Form>().ToArray())
			{
				string kind = dialog.GetType().Name;
				if (kind == "MessageBoxForm")
				{
					// msgbox_text holds the text the box showed, and the tests compare it whole.
					Messages.Add(Ui.Get<string>(dialog, "msgbox_text"));
					dialog.Close();
				}
				else if (kind == "DialogForm")
				{
					dialog.Close();
				}
			}
		}

		protected T Control<T>(string name)
		{
			return Ui.Get<T>(Form, name);
		}

		protected void SelectPreset(string target)
		{
			// Selection uses the display name, so the target must exist in preset.xml or
			// Presets.Name throws.
			Control<ComboBox>("cbPreset").SelectedItem = Presets.Name(target);
		}

		protected void SetArea(int left, int top, int right, int bottom)
		{
			Control<TextBox>("txtLeft").Text = left.ToString();
			Control<TextBox>("txtTop").Text = top.ToString();
			Control<TextBox>("txtRight").Text = right.ToString();
			Control<TextBox>("txtBottom").Text = bottom.ToString();
		}

		protected CaptureForm CaptureFrame
		{
			get { return (CaptureForm)typeof(MainForm).GetField("_frmCapture", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null); }
		}

		public void Dispose()
		{
			// A recording still running is completed first; the capture frame is kept in a static
			// field and would outlive this form, so it is closed here.
			if (!MainForm.IsCompleted())
			{
				Ui.Call(Form, "Complete");
			}
			if (CaptureFrame != null && !CaptureFrame.IsDisposed)
			{
				CaptureFrame.Close();
			}
			Form.Close();
			_closer.Dispose();
			Form.Dispose();
			// Handles the messages left by the close and dispose before the next test builds its
			// own form.
			Application.DoEvents();
		}
	}

	/// <summary>
	/// The presets of preset.xml by target.
	/// </summary>
	static class Presets
	{
		public static string Name(string target)
		{
			System.Xml.XmlDocument presets = new System.Xml.XmlDocument();
			presets.Load(Path.Combine(Ui.ProgramFolder, "preset.xml"));
			// preset.xml is read again on every call; the XPath picks the first preset whose
			// target child equals the given text, and the call throws when none does.
			return presets.SelectSingleNode(string.Format("/presets/preset[target='{0}']/name", target)).InnerText;
		}
	}
}
