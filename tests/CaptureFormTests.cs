/*
 * Drives CaptureForm, the frame that MainForm opens over the screen, and checks what it reports
 * back to the main window. Its client area in screen coordinates goes into the four position boxes
 * and the size label. Its close button disposes it and stores its size, a finished resize snaps
 * its size, and dragging its finder picture fits it to a window. The frame is read from MainForm's
 * static field through CaptureFrame. Real mouse input comes from xdotool, and every action is
 * followed by half a second of pumping so the window thread can handle it.
 */
using System.Drawing;
using System.Windows.Forms;
using Caprow;
using Xunit;

namespace Tests
{
	public class CaptureFormTests : MainFormTest
	{
		[Fact]
		public void TheFrameGivesItsAreaToTheMainWindow()
		{
			Ui.Call(Form, "btnShowCaptureForm_Click", null, null);
			CaptureForm frame = CaptureFrame;
			frame.Size = new Size(320, 240);
			Rectangle area = frame.RectangleToScreen(frame.ClientRectangle);

			// Setting Size does not fill the boxes at once, so the test pumps until the right edge
			// shows, then expects the other boxes and the label to be filled as well.
			Assert.True(Ui.WaitFor(() => Control<TextBox>("txtRight").Text == area.Right.ToString()));
			Assert.Equal(area.Left.ToString(), Control<TextBox>("txtLeft").Text);
			Assert.Equal(area.Top.ToString(), Control<TextBox>("txtTop").Text);
			Assert.Equal(area.Bottom.ToString(), Control<TextBox>("txtBottom").Text);
			Assert.Equal(string.Format("幅×高さ：{0}×{1}", area.Width, area.Height), Control<Label>("lblSizeInfo").Text);
			Assert.NotNull(Ui.Get<PictureBox>(frame, "pbClose").Image);

			// The close button closes it, and its size is kept for the next time.
			Ui.Call(frame, "pbClose_Click", null, null);
			Assert.True(frame.IsDisposed);
			Assert.Equal(new Size(320, 240), Ui.Get<Size>(Ui.Settings, "Size_Capture"));
		}

		[Fact]
		public void ResizingEndsOnAMultipleOfFourAndAtLeast160()
		{
			Ui.Call(Form, "ShowCaptureForm", null, null);
			CaptureForm frame = CaptureFrame;
			// Worked cases: 161x322 ends as 164x324, the next multiples of four; 400x240 is kept
			// as it is; 100x157 rises to 160 on both sides.
			foreach (var size in new[] { new { Given = new Size(161, 322), Kept = new Size(164, 324) },
				new { Given = new Size(400, 240), Kept = new Size(400, 240) }, new { Given = new Size(100, 157), Kept = new Size(160, 160) } })
			{
				frame.Size = size.Given;
				Ui.Call(frame, "CaptureForm_ResizeEnd", frame, System.EventArgs.Empty);
				Assert.Equal(size.Kept, frame.Size);
			}
		}

		[Fact]
		public void TheFinderFitsTheFrameToTheWindowItIsReleasedOn()
		{
			Ui.Call(Form, "ShowCaptureForm", null, null);
			CaptureForm frame = CaptureFrame;
			frame.Location = new Point(100, 100);
			using (Form window = new Form())
			{
				window.FormBorderStyle = FormBorderStyle.None;
				window.StartPosition = FormStartPosition.Manual;
				// The window sits 20 pixels right of and below the frame at 203x171; the snapped
				// bounds expected below are 204x172, the next multiples of four, placed at the
				// window's location.
				window.Bounds = new Rectangle(frame.Right + 20, frame.Top + 20, 203, 171);
				window.Show();
				Ui.Pump(500);

				// Released where it was pressed, or over the frame itself, it leaves the frame as it is.
				PictureBox finder = Ui.Get<PictureBox>(frame, "pbDragClient");
				Point press = finder.PointToScreen(new Point(finder.Width / 2, finder.Height / 2));
				Rectangle bounds = frame.Bounds;
				Mouse("mousemove {0} {1} mousedown 1", press.X, press.Y);
				Mouse("mouseup 1");
				Assert.Equal(bounds, frame.Bounds);
				Mouse("mousedown 1");
				Mouse("mousemove {0} {1}", frame.Left + frame.Width / 2, frame.Top + frame.Height / 2);
				Mouse("mouseup 1");
				Assert.Equal(bounds, frame.Bounds);

				// Pressed on the finder, moved into the window and released near its top-left
				// corner, where the snapped frame's band then lies.
				Mouse("mousemove {0} {1} mousedown 1", press.X, press.Y);
				Mouse("mousemove {0} {1}", window.Left + 20, window.Top + 20);
				Mouse("mouseup 1");
				Assert.Equal(new Rectangle(window.Location, new Size(204, 172)), frame.Bounds);
			}
		}

		static void Mouse(string actions, params object[] args)
		{
			// xdotool gets the whole formatted action list as its arguments and must exit with 0,
			// otherwise the test fails here.
			Assert.Equal(0, Ui.Exit(Ui.Start("xdotool", string.Format(actions, args))));
			Ui.Pump(500);
		}
	}
}
