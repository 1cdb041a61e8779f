/*
 * Declares the platform's imaging COM interfaces and the structures and enums passed to them.
 * Managed code uses them to build an image from a byte buffer with IImagingFactory and then query
 * or draw it through IImage. Each method keeps PreserveSig, so it returns the native HRESULT as a
 * uint instead of throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;

namespace Yukon
{
    /// <summary>
    /// GetImageInfo fills this through an out parameter, so field order and types must match the
    /// native layout. The four GuidPart fields together hold one 16-byte format GUID.
    /// </summary>
    public struct ImageInfo
    {
        public uint GuidPart1;
        public uint GuidPart2;
        public uint GuidPart3;
        public uint GuidPart4;
        public PixelFormatID pixelFormat;
        public uint Width;
        public uint Height;
        public uint TileWidth;
        public uint TileHeight;
        public double Xdpi;
        public double Ydpi;
        public uint Flags;
    }

    public enum PixelFormatID
    {
    }

    public enum InterpolationHint
    {
        InterpolationHintDefault = 0,
        InterpolationHintNearestNeighbor = 1,
        InterpolationHintBilinear = 2,
        InterpolationHintAveraging = 3,
        InterpolationHintBicubic = 4
    }

    /// <summary>
    /// Passed to CreateImageFromBuffer to say how the factory should release the buffer when it is
    /// done with it; None leaves that to the caller.
    /// </summary>
    public enum BufferDisposalFlag
    {
        BufferDisposalFlagNone = 0,
        BufferDisposalFlagGlobalFree = 1,
        BufferDisposalFlagCoTaskMemFree = 2,
        BufferDisposalFlagUnmapView = 3,
    }

    public enum BlendOperation : byte
    {
        AC_SRC_OVER = 0
    }

    public enum BlendFlags : byte
    {
        Zero = 0
    }

    public enum AlphaFormat : byte
    {
        AC_SRC_ALPHA = 1
    }

    public enum SourceConstantAlpha : byte
    {
        Transparent = 0,
        Opaque = 255
    }

    /// <summary>
    /// Four bytes in the order of the native blend function. The byte enums above supply their
    /// values.
    /// </summary>
    public struct BlendFunction
    {
        public Byte BlendOp;
        public Byte BlendFlags;
        public Byte SourceConstantAlpha;
        public Byte AlphaFormat;
    }

    /// <summary>
    /// COM calls methods by vtable slot, so these must stay in native order. Methods after
    /// GetThumbnail aren't declared and can't be called.
    /// </summary>
    [ComImport, Guid("327ABDA9-072B-11D3-9D7B-0000F81EF32E"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)]
    public interface IImage
    {
        [PreserveSig()]
        uint GetPhysicalDimension(out Size size);

        [PreserveSig()]
        uint GetImageInfo(out ImageInfo info);

        [PreserveSig()]
        uint SetImageFlags(uint flags);

        [PreserveSig()]
        uint Draw(IntPtr hdc, ref Rectangle dstRect, IntPtr NULL);

        [PreserveSig()]
        uint PushIntoSink();

        [PreserveSig()]
        uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);
    }

    /// <summary>
    /// The handheld's imaging factory. Only the method the program calls is declared.
    /// </summary>
    [ComImport, Guid("327ABDA7-072B-11D3-9D7B-0000F81EF32E"), InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)]
    public interface IImagingFactory
    {
        /// <summary>
        /// size is the byte count of buffer. A zero return means success, and image then holds the
        /// new object.
        /// </summary>
        [PreserveSig()]
        uint CreateImageFromBuffer(byte[] buffer, uint size, BufferDisposalFlag disposalFlag, out IImage image);
    }
}
