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
			foreach (var size in new[] { new { Given = new Size(161, 322), Kept = new Size(164, 324) },
				new { Given = new Size(400, 240), Kept = new Size(400, 240) }, new { Given = new Size(100, 157), Kept = new Size(160, 160) } })
			{
				frame.Size = size.Given;
				Ui.Call(frame, "CaptureForm_ResizeEnd", frame, System.EventArgs.Empty);
				Assert.Equal(size.Kept, frame.Size);
			}
		}

		[Fact]
		public void TheFinderFitsTheFrameToTheWindowUnderTheCursor()
		{
			Ui.Call(Form, "ShowCaptureForm", null, null);
			CaptureForm frame = CaptureFrame;
			using (Form window = new Form())
			{
				window.FormBorderStyle = FormBorderStyle.None;
				window.StartPosition = FormStartPosition.Manual;
				window.Bounds = new Rectangle(800, 500, 203, 171);
				window.Show();
				Ui.Pump(500);

				Ui.Call(frame, "CaptureMouse", true);
				Cursor.Position = new Point(900, 580);
				Ui.Call(frame, "HandleMouseMovements");
				Assert.Equal(window.Bounds, frame.Bounds);

				Ui.Call(frame, "CaptureMouse", false);
				Assert.Equal(new Size(204, 172), frame.Size);
			}
		}
	}
}
