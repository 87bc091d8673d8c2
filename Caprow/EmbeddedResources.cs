/*
 * Loads images and cursors embedded in the running assembly, addressed by the resource-name
 * constants declared below. Image loading goes through LoadBitmap, which copies the decoded
 * picture so the stream can be disposed before returning. Both loaders swallow every exception and
 * return null instead.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Caprow
{
	public class EmbeddedResources
	{
		public static Image LoadImage(string resourceName)
		{
			return LoadBitmap(resourceName);
		}

		public static Bitmap LoadBitmap(string resourceName)
		{
			try
			{
				using (var strm = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
				using (var image = Image.FromStream(strm))
				{
					// The copy draws the image into a new bitmap, so it no longer depends on the
					// stream, nor on the image read from it, that are disposed below.
					return new Bitmap(image);
				}
			}
			catch (Exception ex)
			{
				// Any failure while opening or decoding the resource ends here, so callers must
				// check for a null result.
				return null;
			}
		}

		public static Cursor LoadCursor(string resourceName)
		{
			try
			{
				using (var strm = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
				{
					return new Cursor(strm);
				}
			}
			catch(Exception ex)
			{
				// As with bitmaps, a failed load yields null rather than an exception.
				return null;
			}
		}

		public const string CaptureWindowSnapNormal = "Caprow.images.scs01_1.png";
		public const string CaptureWindowSnapClick = "Caprow.images.scs01_2.png";
		public const string CaptureWindowCloseNormal = "Caprow.images.scs02_1.png";
		public const string CaptureWindowCloseClick = "Caprow.images.scs02_2.png";

		public const string FinderCursor = "Caprow.images.Finder.cur";
		/// <summary>
		/// These four names point at the same resources as the four CaptureWindow constants above.
		/// </summary>
		public const string FinderNormal = "Caprow.images.scs01_1.png";
		public const string FinderClick = "Caprow.images.scs01_2.png";
		public const string CloseNormal = "Caprow.images.scs02_1.png";
		public const string CloseClick = "Caprow.images.scs02_2.png";
	}
}
