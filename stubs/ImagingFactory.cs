// Stand-in for the handheld's imaging library: its factory decodes a picture with System.Drawing,
// and the image paints it on a device context.
using System;
using System.Drawing;
using System.IO;

namespace Yukon
{
    public class ImagingFactory : IImagingFactory
    {
        const uint E_NOTIMPL = 0x80004001;

        /// <summary>
        /// The disposal flag is ignored here; the platform's factory uses it to free the buffer.
        /// </summary>
        public uint CreateImageFromBuffer(byte[] buffer, uint size, BufferDisposalFlag disposalFlag, out IImage image)
        {
            image = new BitmapImage(new Bitmap(new MemoryStream(buffer, 0, (int)size)));
            return 0;
        }

        class BitmapImage : IImage
        {
            Bitmap bitmap;

            public BitmapImage(Bitmap bitmap)
            {
                this.bitmap = bitmap;
            }

            public uint GetImageInfo(out ImageInfo info)
            {
                info = new ImageInfo();
                info.Width = (uint)bitmap.Width;
                info.Height = (uint)bitmap.Height;
                return 0;
            }

            /// <summary>
            /// The rectangle holds left, top, right and bottom.
            /// </summary>
            public uint Draw(IntPtr hdc, ref Rectangle dstRect, IntPtr NULL)
            {
                using (Graphics g = Graphics.FromHdc(hdc))
                {
                    g.DrawImage(bitmap, Rectangle.FromLTRB(dstRect.X, dstRect.Y, dstRect.Width, dstRect.Height));
                }
                return 0;
            }

            /// <summary>
            /// These four return E_NOTIMPL here; the platform's image carries them out.
            /// </summary>
            public uint GetPhysicalDimension(out Size size) { size = Size.Empty; return E_NOTIMPL; }
            public uint SetImageFlags(uint flags) { return E_NOTIMPL; }
            public uint PushIntoSink() { return E_NOTIMPL; }
            public uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage) { thumbImage = null; return E_NOTIMPL; }
        }
    }
}
