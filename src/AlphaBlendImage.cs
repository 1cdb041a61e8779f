/*
 * Draws bitmaps onto a Graphics surface through native device contexts, and turns a bitmap into
 * bytes in a chosen image format. DrawWithAlphaBlend gets device contexts from both the target
 * Graphics and a Graphics over the bitmap. It passes them to the native AlphaBlend import with one
 * constant opacity, then releases them. DrawWithIImage does the same with a single context for an
 * IImage.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;

namespace Yukon
{
	public class AlphaBlendImage
	{
		[DllImport ("coredll", EntryPoint = "AlphaBlend")]
		public static extern int AlphaBlend (
		IntPtr hdcDest,
		int xDest,
		int yDest,
		int cxDest,
		int cyDest,

		IntPtr hdcSrc,
		int xSrc,
		int ySrc,
		int cxSrc,
		int cySrc,

		BlendFunction blendFunction
	  );

		public static byte[] BitmapDataFromBitmap (System.Drawing.Bitmap objBitmap, System.Drawing.Imaging.ImageFormat imageFormat)
		{
			MemoryStream objStream = new MemoryStream ();
			objBitmap.Save (objStream, imageFormat);
			return objStream.ToArray ();
		}

		/// <summary>
		/// Draws the with alpha blend.
		/// </summary>
		/// <param name="g">The graphics object.</param>
		/// <param name="image">The image to draw.</param>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="alpha">The alpha value (0-255, 0 = invisible).</param>
		public static void DrawWithAlphaBlend (Graphics g, Bitmap image, int x, int y, int alpha)
		{
			using (Graphics gBitmap = Graphics.FromImage (image)) {
				IntPtr hDC = g.GetHdc ();
				IntPtr hDCbmp = gBitmap.GetHdc ();

				BlendFunction blendFunction = new BlendFunction ();
				blendFunction.BlendOp = (byte)BlendOperation.AC_SRC_OVER;
				blendFunction.BlendFlags = (byte)BlendFlags.Zero;
				// The cast to byte keeps only the low eight bits, so values outside 0-255 wrap;
				// for example, 256 becomes 0 and draws nothing.
				blendFunction.SourceConstantAlpha = (byte)alpha;
				// Zero means only the constant alpha above applies, and any per-pixel alpha in the
				// bitmap is ignored.
				blendFunction.AlphaFormat = 0;

				AlphaBlend (
					hDC, x, y,
					image.Width, image.Height,
					hDCbmp, 0, 0,
					image.Width, image.Height,
					blendFunction
				);

				gBitmap.ReleaseHdc (hDCbmp);
				g.ReleaseHdc (hDC);
			}
		}

		public static void DrawWithIImage (Graphics g, IImage image, int x, int y, int width, int height)
		{
			IntPtr hDC = g.GetHdc ();
			Rectangle rect = new Rectangle (x, y, x + width, y + height);
			image.Draw (hDC, ref rect, IntPtr.Zero);
			g.ReleaseHdc (hDC);
		}
	}
}
