using System.Threading;
using System.Windows.Forms;

namespace Caprow
{
	/// <summary>
	/// A small modal window that shows the progress reported from a worker thread.
	/// </summary>
	public class ProgressWindow : Form, IProgressCallback
	{
		private Label lblText;
		private ProgressBar progressBar;

		/// <summary>
		/// Set once the window is loaded; until then the worker's calls wait, because they can
		/// only be marshalled to a window that has its handle, and End must end a shown dialog.
		/// </summary>
		private readonly ManualResetEvent _loaded = new ManualResetEvent(false);

		public ProgressWindow()
		{
			InitializeComponent();
		}

		public void SetText(string text)
		{
			RunOnWindowThread(delegate { lblText.Text = text; });
		}

		public void Begin(int minimum, int maximum)
		{
			RunOnWindowThread(delegate
			{
				progressBar.Minimum = minimum;
				progressBar.Maximum = maximum;
				progressBar.Value = minimum;
			});
		}

		public void StepTo(int val)
		{
			RunOnWindowThread(delegate { progressBar.Value = val; });
		}

		public void End()
		{
			RunOnWindowThread(delegate { DialogResult = DialogResult.OK; });
		}

		private void RunOnWindowThread(MethodInvoker action)
		{
			_loaded.WaitOne();
			BeginInvoke(action);
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			_loaded.Set();
		}

		private void InitializeComponent()
		{
			this.lblText = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			//
			// lblText
			//
			this.lblText.AutoSize = true;
			this.lblText.Location = new System.Drawing.Point(12, 12);
			this.lblText.Name = "lblText";
			//
			// progressBar
			//
			this.progressBar.Location = new System.Drawing.Point(12, 36);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(268, 20);
			//
			// ProgressWindow
			//
			this.ClientSize = new System.Drawing.Size(292, 68);
			this.ControlBox = false;
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.progressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ProgressWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "キャプ郎";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
