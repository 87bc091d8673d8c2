/*
 * Keeps the capture frame's look and saved size in step with its state. Load gets the cursors and
 * button bitmaps from EmbeddedResources and restores the saved size, and FormClosed writes the
 * size back. Paint and Move both report the client area's screen rectangle through OnRectUpdate.
 * The _resizing flag, set between ResizeBegin and ResizeEnd, is read by WndProc in the other part
 * of this class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Caprow
{
	public partial class CaptureForm : Form
	{
		private IContainer components = null;
		/// <summary>
		/// True between CaptureMouse(true) and CaptureMouse(false); HandleMouseMovements snaps the
		/// frame only while it is set.
		/// </summary>
		private bool _capturing = false;
		private bool _resizing = false;

		private Bitmap _finderNormal = null;
		private Bitmap _finderClick = null;
		private Bitmap _closeNormal = null;
		private Bitmap _closeClick = null;

		private Cursor _cursorDefault = null;
		private Cursor _cursorFinder = null;

		private IntPtr _hPreviousWindow = IntPtr.Zero;

		public CaptureForm()
		{
			InitializeComponent();
		}
		#region Local Events

		private void CaptureForm_Load(object sender, EventArgs e)
		{
			// The padding has to equal BORDER_WIDTH in WndProc for the visible ring to
			// match the caption hit zone.
			Padding = new Padding(BORDER_WIDTH);

			// The cursor current at load time is kept so that CaptureMouse can restore it after
			// the finder cursor.
			_cursorDefault = Cursor.Current;
			_cursorFinder = EmbeddedResources.LoadCursor(EmbeddedResources.FinderCursor);
			_finderNormal = EmbeddedResources.LoadBitmap(EmbeddedResources.FinderNormal);
			_finderClick = EmbeddedResources.LoadBitmap(EmbeddedResources.FinderClick);
			_closeNormal = EmbeddedResources.LoadBitmap(EmbeddedResources.CloseNormal);
			_closeClick = EmbeddedResources.LoadBitmap(EmbeddedResources.CloseClick);

			pbClose.Image = _closeNormal;
			pbDragClient.Image = _finderNormal;

			Size = Properties.Settings.Default.Size_Capture;
		}
		private void CaptureForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing is vetoed while MainForm.IsCompleted() returns false; the same check gates
			// the finder drag and the custom hit zones.
			if(! MainForm.IsCompleted())
			{
				e.Cancel = true;
			}
		}
		private void CaptureForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			Properties.Settings.Default.Size_Capture = Size;
			Properties.Settings.Default.Save(); 
		}
		private void pbClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		private void pbClose_MouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				pbClose.Image = _closeClick;
			}
		}
		private void pbClose_MouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Left)
			{
				pbClose.Image = _closeNormal;
			}
		}
		private void RaiseRectUpdateEvent()
		{
			if(OnRectUpdate != null)
			{
				// Client coordinates become screen coordinates, so listeners learn where the frame
				// sits on the desktop. For example, client 0,0,600,400 on this borderless form at
				// location 100,50 gives 100,50,600,400.
				Rectangle rect = RectangleToScreen(ClientRectangle);
				OnRectUpdate(rect);
			}
		}
		private void CaptureForm_Paint(object sender, PaintEventArgs e)
		{
			RaiseRectUpdateEvent();
		}
		private void CaptureForm_ResizeBegin(object sender, EventArgs e)
		{
			_resizing = true;
		}
		private void CaptureForm_ResizeEnd(object sender, EventArgs e)
		{
			_resizing = false;
			// Rounds each side up to a multiple of 4, then raises it to at least MIN_WIDTH by
			// MIN_HEIGHT. A drag ending at 157x203 becomes 160x204, and 100x100 becomes 160x160.
			Size = GetAppropriateCaptureSize(Size.Width, Size.Height);
			Size = new Size((Size.Width < MIN_WIDTH) ? MIN_WIDTH : Size.Width, (Size.Height < MIN_HEIGHT) ? MIN_HEIGHT : Size.Height);
		}
		private void CaptureForm_Move(object sender, EventArgs e)
		{
			RaiseRectUpdateEvent();
		}
		#endregion
	}
}
