/*
 * Makes the borderless frame movable and resizable by hit testing, and lets the user pick a target
 * window by dragging the finder icon. WndProc turns a 10-pixel edge band into resize zones and the
 * rest of the 40-pixel ring into a caption. The centre is left to normal handling. While the
 * finder drag lasts, each mouse move snaps the frame onto the window under the cursor. Releasing
 * the button sizes the frame to that window, rounded up to multiples of 4.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using jp.valvotor.Windows.Forms;

namespace Caprow
{
	public partial class CaptureForm : Form
	{
		// Condition Start
		private const int HTERROR = -2;
		/// <summary>
		/// These are the standard Win32 hit-test codes for WM_NCHITTEST; only the side, corner and
		/// caption codes are returned below.
		/// </summary>
		private const int HTTRANSPARENT = -1;
		private const int HTNOWHERE = 0;
		private const int HTCLIENT = 1;
		private const int HTCAPTION = 2;
		private const int HTSYSMENU = 3;
		private const int HTSIZE = 4;
		private const int HTGROWBOX = HTSIZE;
		private const int HTMENU = 5;
		private const int HTHSCROLL = 6;
		private const int HTVSCROLL = 7;
		private const int HTMINBUTTON = 8;
		private const int HTMAXBUTTON = 9;
		private const int HTREDUCE = HTMINBUTTON;
		private const int HTZOOM = HTMAXBUTTON;
		private const int HTLEFT = 10;
		private const int HTRIGHT = 11;
		private const int HTTOP = 12;
		private const int HTTOPLEFT = 13;
		private const int HTTOPRIGHT = 14;
		private const int HTBOTTOM = 15;
		private const int HTBOTTOMLEFT = 16;
		private const int HTBOTTOMRIGHT = 17;
		private const int HTSIZEFIRST = HTLEFT;
		private const int HTSIZELAST = HTBOTTOMRIGHT;
		private const int HTBORDER = 18;
		// Condition End

		private const int BORDER_WIDTH = 40;
		/// <summary>
		/// Width of the band along each client edge that resizes rather than moves; the corners are
		/// where two bands overlap.
		/// </summary>
		private const int RESIZE_RANGE = 10;
		/// <summary>
		/// Applied only at ResizeEnd; snapping and the size set on release are not clamped.
		/// </summary>
		private const int MIN_WIDTH = 160;
		private const int MIN_HEIGHT = 160;

		private void pbDragClient_MouseDown(object sender, MouseEventArgs e)
		{
			if(MainForm.IsCompleted())
			{
				if(e.Button == MouseButtons.Left)
				{
					CaptureMouse(true);
				}
			}
		}
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch(m.Msg)
			{
				case 0x84:	// WM_NCHITTEST
						// While MainForm.IsCompleted() is false, the message goes to the base
						// handler unchanged and none of the custom zones apply.
						if(MainForm.IsCompleted())
						{
							// The low and high words of LParam hold the screen X and Y; the low word
							// is read as a signed short and the shift is arithmetic, so a negative X
							// or Y on a monitor left of or above the primary stays negative.
							Point c = PointToClient(new Point((short)(m.LParam.ToInt32() & 0xffff), m.LParam.ToInt32() >> 16));
							Rectangle rc = this.ClientRectangle;
							if(c.X > rc.Right){ break; }
							if(c.X < rc.Left){ break; }
							if(c.Y < rc.Top){ break; }
							if(c.Y > rc.Bottom){ break; }
							if(c.X < rc.Left + RESIZE_RANGE)
							{
								if(c.Y < rc.Top + RESIZE_RANGE)
								{
									m.Result = (IntPtr)HTTOPLEFT;
								}
								else if(c.Y > rc.Bottom - RESIZE_RANGE)
								{
									m.Result = (IntPtr)HTBOTTOMLEFT;
								}
								else
								{
									m.Result = (IntPtr)HTLEFT;
								}
							}
							else if(c.X > rc.Right - RESIZE_RANGE)
							{
								if(c.Y < rc.Top + RESIZE_RANGE)
								{
									m.Result = (IntPtr)HTTOPRIGHT;
								}
								else if(c.Y > rc.Bottom - RESIZE_RANGE)
								{
									m.Result = (IntPtr)HTBOTTOMRIGHT;
								}
								else
								{
									m.Result = (IntPtr)HTRIGHT;
								}
							}
							else if(c.Y < rc.Top + RESIZE_RANGE)
							{
								m.Result = (IntPtr)HTTOP;
							}
							else if(c.Y > rc.Bottom - RESIZE_RANGE)
							{
								m.Result = (IntPtr)HTBOTTOM;
							}
							else if( (c.X >= rc.Left + BORDER_WIDTH) && (c.X <= rc.Right - BORDER_WIDTH) &&
							         (c.Y >= rc.Top + BORDER_WIDTH) && (c.Y <= rc.Bottom - BORDER_WIDTH) )
							{
								// Points at least BORDER_WIDTH inside every edge go to
								// base.WndProc as ordinary client area. With a 600x400 client,
								// 300,200 lands here. The point 20,200 is in neither a resize band
								// nor the centre, so it becomes HTCAPTION.
								break;
							}
							else
							{
								m.Result = (IntPtr)HTCAPTION;
							}
							// Returning skips base.WndProc, so the result set above is the one
							// Windows receives.
							return;
						}
						break;
				case 0x03:	// WM_MOVE
						if(_resizing)
						{
							// While the user is resizing, move notifications are neutralised and
							// never reach base.WndProc.
							m.Msg = Win32.WM_NULL;
							return;
						}
						break;
				case Win32.WM_LBUTTONUP:
						// Runs on every left-button release, not only after a finder drag. With no
						// stored window, it just releases capture and resets the cursor and image.
						CaptureMouse(false);
						break;
				case Win32.WM_MOUSEMOVE:
						HandleMouseMovements();
						break;
				case Win32.WM_LBUTTONDOWN:
						break;
			}
			base.WndProc(ref m);
		}
		private void HandleMouseMovements()
		{
			if(! _capturing) return;

			try{
				IntPtr hWindow = Win32.WindowFromPoint(Cursor.Position);
				// The handles of this form and its own child controls are skipped, so the frame
				// never snaps to itself while it lies under the cursor.
				if((hWindow != IntPtr.Zero) && (hWindow != this.Handle) && (hWindow != pbDragClient.Handle) && (hWindow != pbClose.Handle) && (hWindow != panel1.Handle))
				{
					_hPreviousWindow = hWindow;
					Win32.Rect rc = new Win32.Rect();
					Win32.GetWindowRect(hWindow, ref rc);
					SnapToWindow(rc);
				}
			}
			catch(Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex);
			}
		}
		private void CaptureMouse(bool captured)
		{
			if(captured)
			{
				// While the mouse is captured, WM_MOUSEMOVE and WM_LBUTTONUP keep arriving at this
				// form's WndProc even over other windows.
				Win32.SetCapture(this.Handle);
				Cursor.Current = _cursorFinder;
				pbDragClient.Image = _finderClick;
			} 
			else
			{
				Win32.ReleaseCapture();
				Cursor.Current = _cursorDefault;
				pbDragClient.Image = _finderNormal;
				if(_hPreviousWindow != IntPtr.Zero)
				{
					// On release, the window last snapped to is measured again and the frame is
					// resized to fit it; without one (no move, or only over this form) it stays.
					Win32.Rect rc = new Win32.Rect();
					Win32.GetWindowRect(_hPreviousWindow, ref rc);
					Size = GetAppropriateCaptureSize(rc.Width, rc.Height);
					_hPreviousWindow = IntPtr.Zero;
				}
			}
			_capturing = captured;
		}
		private void SnapToWindow(Win32.Rect rc)
		{
			Left = rc.left;
			Top = rc.top;
			Size = new Size(rc.Width, rc.Height);
		}
		private Size GetAppropriateCaptureSize(int width, int height)
		{
			Size size = new Size(width, height);
			// Each side not divisible by 4 is rounded up to the next multiple. For 641x480, xMod
			// is 1 and the width becomes 641 - 1 + 4 = 644, while 480 is kept.
			int xMod = width % 4;
			int yMod = height % 4;
			if(xMod != 0)
			{
				size.Width = width - xMod + 4;
			}
			if(yMod != 0)
			{
				size.Height = height - yMod + 4;
			}
			return size;
		}
	}
}
