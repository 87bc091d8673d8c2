using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace jp.valvotor.Windows.Forms
{
	/// <summary>
	/// Windows messages and user32 functions used by the capture frame's finder.
	/// </summary>
	public class Win32
	{
		public const int WM_NULL = 0x0000;
		public const int WM_MOUSEMOVE = 0x0200;
		public const int WM_LBUTTONDOWN = 0x0201;
		public const int WM_LBUTTONUP = 0x0202;

		/// <summary>
		/// A window rectangle in screen coordinates, laid out as RECT.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct Rect
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

			public int Width
			{
				get { return right - left; }
			}

			public int Height
			{
				get { return bottom - top; }
			}
		}

		[DllImport("user32.dll")]
		public static extern IntPtr WindowFromPoint(Point point);

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(IntPtr hWnd, ref Rect rect);

		[DllImport("user32.dll")]
		public static extern IntPtr SetCapture(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern bool ReleaseCapture();
	}
}
