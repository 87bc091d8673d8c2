/*
 * Checks BitmapButton through its public image properties and, by Ui's reflection helpers, its
 * private pushed, hover and focus state and its DrawImage method. Filled makes solid 20x10
 * bitmaps, so each image has one colour, and the pixel read back at the centre (10, 5) shows which
 * image a draw used.
 */
using System.Drawing;
using jp.valvotor.Windows.Forms;
using Xunit;

namespace Tests
{
	public class BitmapButtonTests
	{
		static Bitmap Filled(Color color)
		{
			Bitmap bitmap = new Bitmap(20, 10);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(color);
			}
			return bitmap;
		}

		[Fact]
		public void TakesTheImageSizeAndLeavesOutItsTransparentPixels()
		{
			Bitmap image = Filled(Color.Red);
			for (int y = 0; y < 10; y++)
			{
				// Column 0 becomes fully transparent, so the region built from the image is
				// expected to leave out x = 0 and keep x = 1.
				image.SetPixel(0, y, Color.Transparent);
			}
			using (BitmapButton button = new BitmapButton())
			{
				button.Image = image;

				Assert.Equal(new Size(20, 10), button.Size);
				using (Graphics g = button.CreateGraphics())
				{
					Assert.False(button.Region.IsVisible(0, 5, g));
					Assert.True(button.Region.IsVisible(1, 5, g));
				}
			}
		}

		[Fact]
		public void DrawsTheImageOfItsState()
		{
			// Each row sets one state and names the colour it must draw. For example, an enabled,
			// unpushed, hovered button shows the blue image with TabStop off, but red with TabStop
			// on; with TabStop on, focus gives blue. A disabled button shows gray even when
			// pushed, and falls back to the red normal image when DisabledImage is null.
			var states = new[]
			{
				new { Enabled = false, Pushed = true, TabStop = false, Hover = true, Focus = false, Disabled = true, Drawn = Color.Gray },
				new { Enabled = false, Pushed = false, TabStop = false, Hover = false, Focus = false, Disabled = false, Drawn = Color.Red },
				new { Enabled = true, Pushed = true, TabStop = false, Hover = true, Focus = false, Disabled = true, Drawn = Color.Green },
				new { Enabled = true, Pushed = false, TabStop = false, Hover = true, Focus = false, Disabled = true, Drawn = Color.Blue },
				new { Enabled = true, Pushed = false, TabStop = true, Hover = true, Focus = false, Disabled = true, Drawn = Color.Red },
				new { Enabled = true, Pushed = false, TabStop = true, Hover = false, Focus = true, Disabled = true, Drawn = Color.Blue },
			};
			foreach (var state in states)
			{
				using (BitmapButton button = new BitmapButton())
				using (Bitmap drawn = new Bitmap(20, 10))
				{
					button.Image = Filled(Color.Red);
					button.PushedImage = Filled(Color.Green);
					button.FocusedOrHoverImage = Filled(Color.Blue);
					button.DisabledImage = state.Disabled ? Filled(Color.Gray) : null;
					button.Enabled = state.Enabled;
					Ui.Set(button, "Pushed", state.Pushed);
					// Set as the mouse and the focus leave them; DrawImage decides which one counts.
					Ui.Set(button, "_IsHover", state.Hover);
					Ui.Set(button, "_HasFocus", state.Focus);
					button.TabStop = state.TabStop;

					using (Graphics g = Graphics.FromImage(drawn))
					{
						Ui.Call(button, "DrawImage", g);
					}
					// The centre pixel stands for the whole image, since every image is one solid
					// colour.
					Assert.Equal(state.Drawn.ToArgb(), drawn.GetPixel(10, 5).ToArgb());
				}
			}
		}
	}
}
