using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OmniPageCSDK.CAPI
{
    using OmniPageCSDK.ArgTypes;
    using BOOL = System.Boolean;
    using BYTE = System.Byte;
    using CHAR = System.SByte;
    using CNUM = System.Int16;
    using COLOB_ARG = System.Int32;
    using DWORD = System.UInt32;
    using DWORD_PTR = System.UIntPtr;
    using HANDLE = System.IntPtr;
    using HRECAPP = System.IntPtr;
    using HRECBATCHOUT = System.IntPtr;
    using HRECBLOCK = System.IntPtr;
    using HRECCELL = System.IntPtr;
    using HRECDCCLASS = System.IntPtr;
    using HRECDCDOC = System.IntPtr;
    using HRECDCPROJ = System.IntPtr;
    using HRECDCTEXT = System.IntPtr;
    using HRECDCTEXTPROC = System.IntPtr;
    using HRECDCZONE = System.IntPtr;
    using HRECDCZONEPROC = System.IntPtr;
    using HRECDPAGE = System.IntPtr;
    using HRECFIELD = System.IntPtr;
    using HRECFIELDCOMP = System.IntPtr;
    using HRECFILE = System.IntPtr;
    using HRECFORMATIN = System.IntPtr;
    using HRECFORMATOUT = System.IntPtr;
    using HRECIMGBLOCK = System.IntPtr;
    using HRECIMGCELL = System.IntPtr;
    using HRECIMGDOC = System.IntPtr;
    using HRECIMGMASK = System.IntPtr;
    using HRECIMGPAGE = System.IntPtr;
    using HRECITEMSOUT = System.IntPtr;
    using HRECJOB = System.IntPtr;
    using HRECLINE = System.IntPtr;
    using HRECMEM = System.IntPtr;
    using HRECMEMW = System.IntPtr;
    using HRECPAGE = System.IntPtr;
    using HRECPAPPRESULT = System.IntPtr;
    using HRECPAREACHAR = System.IntPtr;
    using HRECPAREACOMP = System.IntPtr;
    using HRECPAREALINE = System.IntPtr;
    using HRECPAREASTR = System.IntPtr;
    using HRECPAREASTRDETAIL = System.IntPtr;
    using HRECPAREATYPE = System.IntPtr;
    using HRECPAREAWORD = System.IntPtr;
    using HRECPAREAWORDDETAIL = System.IntPtr;
    using HRECPCHARDETAIL = System.IntPtr;
    using HRECPCHAROUT = System.IntPtr;
    using HRECPCOMPOUT = System.IntPtr;
    using HRECPCONTEXT = System.IntPtr;
    using HRECPDECHOUT = System.IntPtr;
    using HRECPGRAPHOUT = System.IntPtr;
    using HRECPIMGOUT = System.IntPtr;
    using HRECPLINEOUT = System.IntPtr;
    using HRECPNUMBERSOUT = System.IntPtr;
    using HRECPPAGEOUT = System.IntPtr;
    using HRECPPICTUREOUT = System.IntPtr;
    using HRECPREFLAYOUT = System.IntPtr;
    using HRECPSTRINGDETAIL = System.IntPtr;
    using HRECPWORDDETAIL = System.IntPtr;
    using HRECREGION = System.IntPtr;
    using HRECRENDITION = System.IntPtr;
    using HRECRENDOUT = System.IntPtr;
    using HRECRENDPRN = System.IntPtr;
    using HRECROW = System.IntPtr;
    using HRECSECT = System.IntPtr;
    using HRECSYMBOL = System.IntPtr;
    using HRECTABL = System.IntPtr;
    using HRECTMPPRN = System.IntPtr;
    using HRECWORD = System.IntPtr;
    using HSTC_ENGINE = System.IntPtr;
    using INT = System.Int32;
    using LANGUAGE = System.Int16;
    using LPVOID = System.IntPtr;
    using PBOUNDING = System.Int64;
    using PHANDLE = System.IntPtr;
    using POSITIONB = System.Int64;
    using REAL = System.Double;
    using TCHAR = System.Int16;
    using UCHAR = System.SByte;
    using UINT = System.UInt32;
    using ULONG = System.UInt32;
    using USHORT = System.UInt16;
    using WORD = System.UInt16;

    public sealed partial class RecAPI
    {
        /// <summary>
        /// Overload that resizes the whole source image to pDstSize; the source rectangle is passed
        /// as a null pointer, which the engine reads as "use the full image area".
        /// </summary>
        public static RECERR kRecGetImgAreaEx(
            int sid,
            HRECPAGE hPageIn,
            IMAGEINDEX iiImg,
            SIZE pDstSize,
            IMG_STRETCHMODE StretchMode,
            IMG_LINEORDER LineOrder,
            IMG_RGBORDER RGBOrder,
            [MarshalAs(UnmanagedType.Bool)] bool strict,
            IMG_PADDING Padding,
            out IMG_INFO Img, out byte[] pBitmap
        )
        {
            IntPtr hBitmap;
            RECERR ret = RECERR.REC_OK;
            Img = new IMG_INFO();
            ret = _kRecGetImgAreaEx(
                sid, hPageIn, iiImg, IntPtr.Zero, ref pDstSize, StretchMode,
                LineOrder, RGBOrder, strict, Padding, Img, out hBitmap);
            // On failure pBitmap is set to null and the engine's error code is returned unchanged,
            // so callers must test the result before using the array.
            if(RECERR.REC_OK != ret)
            {
                pBitmap = null;
                return ret;
            }
            // The engine returns one buffer of BytesPerLine rows times Size.cy lines, so that
            // product is the whole bitmap including any row padding; the multiply is done in long
            // so a large page does not wrap before the cast, though the cast to int still
            // truncates anything over int.MaxValue.
            int length = (int)((long)Img.BytesPerLine * Img.Size.cy);
            pBitmap = new byte[length];
            // The native buffer is copied into managed memory before it is freed, so the returned
            // array stays valid after _kRecFree; reversing these two lines would read freed
            // memory.
            Marshal.Copy(hBitmap, pBitmap, 0, length);
            // Ownership of the bitmap passes to this wrapper, which must release it with _kRecFree
            // exactly once; on the error path above no buffer is read or freed.
            _kRecFree(hBitmap);
            return ret;
        }
        /// <summary>
        /// Overload that copies only pSrcRect at its own size; the destination size is passed as a
        /// null pointer so the engine keeps the source size.
        /// </summary>
        public static RECERR kRecGetImgAreaEx(
            int sid,
            HRECPAGE hPageIn,
            IMAGEINDEX iiImg,
            RECT pSrcRect,
            IMG_STRETCHMODE StretchMode,
            IMG_LINEORDER LineOrder,
            IMG_RGBORDER RGBOrder,
            [MarshalAs(UnmanagedType.Bool)] bool strict,
            IMG_PADDING Padding,
            out IMG_INFO Img, out byte[] pBitmap
        )
        {
            IntPtr hBitmap;
            RECERR ret = RECERR.REC_OK;
            Img = new IMG_INFO();
            ret = _kRecGetImgAreaEx(
                sid, hPageIn, iiImg, ref pSrcRect, IntPtr.Zero, StretchMode,
                LineOrder, RGBOrder, strict, Padding, Img, out hBitmap);
            if(RECERR.REC_OK != ret)
            {
                pBitmap = null;
                return ret;
            }
            int length = (int)((long)Img.BytesPerLine * Img.Size.cy);
            pBitmap = new byte[length];
            Marshal.Copy(hBitmap, pBitmap, 0, length);
            _kRecFree(hBitmap);
            return ret;
        }
        /// <summary>
        /// Overload that copies the full image at its own size by passing null for both the
        /// rectangle and the size.
        /// </summary>
        public static RECERR kRecGetImgAreaEx(
            int sid,
            HRECPAGE hPageIn,
            IMAGEINDEX iiImg,
            IMG_STRETCHMODE StretchMode,
            IMG_LINEORDER LineOrder,
            IMG_RGBORDER RGBOrder,
            [MarshalAs(UnmanagedType.Bool)] bool strict,
            IMG_PADDING Padding,
            out IMG_INFO Img, out byte[] pBitmap
        )
        {
            IntPtr hBitmap;
            RECERR ret = RECERR.REC_OK;
            Img = new IMG_INFO();
            ret = _kRecGetImgAreaEx(
                sid, hPageIn, iiImg, IntPtr.Zero, IntPtr.Zero, StretchMode,
                LineOrder, RGBOrder, strict, Padding, Img, out hBitmap);
            if(RECERR.REC_OK != ret)
            {
                pBitmap = null;
                return ret;
            }
            int length = (int)((long)Img.BytesPerLine * Img.Size.cy);
            pBitmap = new byte[length];
            Marshal.Copy(hBitmap, pBitmap, 0, length);
            _kRecFree(hBitmap);
            return ret;
        }
        /// <summary>
        /// Create a new image by copying a specified region of an image. 
        /// By default, the entire image is copied. The resulting image can 
        /// be resized if required.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPage">The handle of an existing page</param>
        /// <param name="iiImg">The image index specifying which image is to be copied: 
        /// Main, Color, Gray or Ruler (See ImageIndex)
        /// </param>
        /// <param name="hasRect">Specify if pSrcRect is null. If it is not null this should be true.
        /// If it is null this should be false.
        /// </param>
        /// <param name="pSrcRect">Area of source image to be copied (NULL to use full image area)</param>
        /// <param name="hasSize">Specify if pDstSize is null. If it is not null this should be true.
        /// If it is null this should be false.
        /// </param>
        /// <param name="pDstSize">Size of the new image (NULL to use Src image size)</param>
        /// <param name="StretchMode">How to stretch the image (See StretchMode)</param>
        /// <param name="LineOrder">Bitmap line-byte order (See LineOrder)</param>
        /// <param name="RGBOrder">Bitmap RGB-byte order (See RGBOrder)</param>
        /// <param name="strict">Force exact copying</param>
        /// <param name="Padding">Required byte-alignment (See Padding)</param>
        /// <param name="Img">A structure which contains image parameters.</param>
        /// <param name="bmp">The resulting bitmap</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        private static RECERR GetImgAreaEx(
            int sid,
            HRECPAGE hPage,
            IMAGEINDEX iiImg,
            bool hasRect,
            RECT pSrcRect,
            bool hasSize,
            SIZE pDstSize,
            IMG_STRETCHMODE StretchMode,
            IMG_LINEORDER LineOrder,
            IMG_RGBORDER RGBOrder,
            [MarshalAs(UnmanagedType.Bool)] bool strict,
            IMG_PADDING Padding,
            out IMG_INFO Img,
            out SkiaSharp.SKBitmap bmp
        )
        {
            bmp = null;
            RECERR ret = RECERR.REC_OK;
            Img = new IMG_INFO();
            IntPtr hBitmap;
            // The four branches exist because a struct passed by ref can never be null, so an
            // absent rectangle or size has to be sent as IntPtr.Zero through a different native
            // overload; hasRect and hasSize choose which, and pSrcRect or pDstSize are ignored
            // when their flag is false.
            if(hasRect && hasSize)
            {
                ret = _kRecGetImgAreaEx(
                    sid, hPage, iiImg, ref pSrcRect, ref pDstSize, StretchMode,
                    LineOrder, RGBOrder, strict, Padding, Img, out hBitmap);
            }
            else if(hasRect)
            {
                ret = _kRecGetImgAreaEx(
                    sid, hPage, iiImg, ref pSrcRect, IntPtr.Zero, StretchMode,
                    LineOrder, RGBOrder, strict, Padding, Img, out hBitmap);
            }
            else if(hasSize)
            {
                ret = _kRecGetImgAreaEx(
                    sid, hPage, iiImg, IntPtr.Zero, ref pDstSize, StretchMode,
                    LineOrder, RGBOrder, strict, Padding, Img, out hBitmap);
            }
            else
            {
                ret = _kRecGetImgAreaEx(
                    sid, hPage, iiImg, IntPtr.Zero, IntPtr.Zero, StretchMode,
                    LineOrder, RGBOrder, strict, Padding, Img, out hBitmap);
            }
            // The bitmap is converted only on success, so bmp stays null on any engine or
            // conversion error.
            if(RECERR.REC_OK == ret)
            {
                ret = ConvertImg2Bitmap(Img, LineOrder, RGBOrder, hBitmap, out bmp);
            }
            // hBitmap is freed on both success and failure paths; ConvertImg2Bitmap must therefore
            // have finished reading from it before this line.
            _kRecFree(hBitmap);
            return ret;
        }
        /// <summary>
        /// Create a new image by copying a specified region of an image. 
        /// By default, the entire image is copied. The resulting image can 
        /// be resized if required.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPageIn">The handle of an existing page</param>
        /// <param name="iiImg">The image index specifying which image is to be copied: 
        /// Main, Color, Gray or Ruler (See ImageIndex)
        /// </param>
        /// <param name="pSrcRect">Area of source image to be copied (NULL to use full image area)</param>
        /// <param name="pDstSize">Size of the new image (NULL to use Src image size)</param>
        /// <param name="StretchMode">How to stretch the image (See StretchMode)</param>
        /// <param name="LineOrder">Bitmap line-byte order (See LineOrder)</param>
        /// <param name="RGBOrder">Bitmap RGB-byte order (See RGBOrder)</param>
        /// <param name="strict">Force exact copying</param>
        /// <param name="Padding">Required byte-alignment (See Padding)</param>
        /// <param name="Img">A structure which contains image parameters.</param>
        /// <param name="bmp">The resulting bitmap</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecGetImgAreaEx(
            int sid,
            HRECPAGE hPageIn,
            IMAGEINDEX iiImg,
            RECT pSrcRect,
            SIZE pDstSize,
            IMG_STRETCHMODE StretchMode,
            IMG_LINEORDER LineOrder,
            IMG_RGBORDER RGBOrder,
            [MarshalAs(UnmanagedType.Bool)] bool strict,
            IMG_PADDING Padding,
            out IMG_INFO Img,
            out SkiaSharp.SKBitmap bmp
        )
        {
            // Both the rectangle and the size are supplied, so the chosen area is copied and
            // stretched to pDstSize.
            return GetImgAreaEx(sid, hPageIn, iiImg, true, pSrcRect, true, pDstSize,
                        StretchMode, LineOrder, RGBOrder, strict, Padding, out Img, out bmp);
        }
        /// <summary>
        /// Create a new image by copying a specified region of an image. 
        /// By default, the entire image is copied. The resulting image can 
        /// be resized if required.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPageIn">The handle of an existing page</param>
        /// <param name="iiImg">The image index specifying which image is to be copied: 
        /// Main, Color, Gray or Ruler (See ImageIndex)
        /// </param>
        /// <param name="pDstSize">Size of the new image (NULL to use Src image size)</param>
        /// <param name="StretchMode">How to stretch the image (See StretchMode)</param>
        /// <param name="LineOrder">Bitmap line-byte order (See LineOrder)</param>
        /// <param name="RGBOrder">Bitmap RGB-byte order (See RGBOrder)</param>
        /// <param name="strict">Force exact copying</param>
        /// <param name="Padding">Required byte-alignment (See Padding)</param>
        /// <param name="Img">A structure which contains image parameters.</param>
        /// <param name="bmp">The resulting bitmap</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecGetImgAreaEx(
            int sid,
            HRECPAGE hPageIn,
            IMAGEINDEX iiImg,
            SIZE pDstSize,
            IMG_STRETCHMODE StretchMode,
            IMG_LINEORDER LineOrder,
            IMG_RGBORDER RGBOrder,
            [MarshalAs(UnmanagedType.Bool)] bool strict,
            IMG_PADDING Padding,
            out IMG_INFO Img, out SkiaSharp.SKBitmap bmp
        )
        {
            // default(RECT) is a placeholder only; hasRect is false so it is never passed to the
            // engine.
            return GetImgAreaEx(sid, hPageIn, iiImg, false, default(RECT), true, pDstSize,
                        StretchMode, LineOrder, RGBOrder, strict, Padding, out Img, out bmp);
        }
        /// <summary>
        /// Create a new image by copying a specified region of an image. 
        /// By default, the entire image is copied. The resulting image can 
        /// be resized if required.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPageIn">The handle of an existing page</param>
        /// <param name="iiImg">The image index specifying which image is to be copied: 
        /// Main, Color, Gray or Ruler (See ImageIndex)
        /// </param>
        /// <param name="pSrcRect">Area of source image to be copied (NULL to use full image area)</param>
        /// <param name="StretchMode">How to stretch the image (See StretchMode)</param>
        /// <param name="LineOrder">Bitmap line-byte order (See LineOrder)</param>
        /// <param name="RGBOrder">Bitmap RGB-byte order (See RGBOrder)</param>
        /// <param name="strict">Force exact copying</param>
        /// <param name="Padding">Required byte-alignment (See Padding)</param>
        /// <param name="Img">A structure which contains image parameters.</param>
        /// <param name="bmp">The resulting bitmap</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecGetImgAreaEx(
            int sid,
            HRECPAGE hPageIn,
            IMAGEINDEX iiImg,
            RECT pSrcRect,
            IMG_STRETCHMODE StretchMode,
            IMG_LINEORDER LineOrder,
            IMG_RGBORDER RGBOrder,
            [MarshalAs(UnmanagedType.Bool)] bool strict,
            IMG_PADDING Padding,
            out IMG_INFO Img, out SkiaSharp.SKBitmap bmp
        )
        {
            // default(SIZE) is a placeholder only; hasSize is false so the copied area keeps its
            // source size.
            return GetImgAreaEx(sid, hPageIn, iiImg, true, pSrcRect, false, default(SIZE),
                        StretchMode, LineOrder, RGBOrder, strict, Padding, out Img, out bmp);
        }
        /// <summary>
        /// Create a new image by copying a specified region of an image. 
        /// By default, the entire image is copied. The resulting image can 
        /// be resized if required.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPageIn">The handle of an existing page</param>
        /// <param name="iiImg">The image index specifying which image is to be copied: 
        /// Main, Color, Gray or Ruler (See ImageIndex)
        /// </param>
        /// <param name="StretchMode">How to stretch the image (See StretchMode)</param>
        /// <param name="LineOrder">Bitmap line-byte order (See LineOrder)</param>
        /// <param name="RGBOrder">Bitmap RGB-byte order (See RGBOrder)</param>
        /// <param name="strict">Force exact copying</param>
        /// <param name="Padding">Required byte-alignment (See Padding)</param>
        /// <param name="Img">A structure which contains image parameters.</param>
        /// <param name="bmp">The resulting bitmap</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecGetImgAreaEx(
            int sid,
            HRECPAGE hPageIn,
            IMAGEINDEX iiImg,
            IMG_STRETCHMODE StretchMode,
            IMG_LINEORDER LineOrder,
            IMG_RGBORDER RGBOrder,
            [MarshalAs(UnmanagedType.Bool)] bool strict,
            IMG_PADDING Padding,
            out IMG_INFO Img, out SkiaSharp.SKBitmap bmp
        )
        {
            // Neither rectangle nor size is passed, so the whole image is copied at its own size.
            return GetImgAreaEx(sid, hPageIn, iiImg, false, default(RECT), false, default(SIZE),
                        StretchMode, LineOrder, RGBOrder, strict, Padding, out Img, out bmp);
        }
        /// <summary>
        /// This API can be used to despeckle an image page, regardless of the mode the 
        /// current engine thread is in.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPage">The handle of an existing page</param>
        /// <param name="pRect">Area to despeckle</param>
        /// <param name="method">Despeckle method</param>
        /// <param name="level">Level (1-100)</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecForceDespeckleImg(
            int sid, HRECPAGE hPage, RECT pRect,
            DESPECKLE_METHOD method, int level
        )
        {
            // The rectangle is passed by reference so the engine receives a pointer to a RECT.
            return _kRecForceDespeckleImg(sid, hPage, ref pRect, method, level);
        }
        /// <summary>
        /// This API can be used to despeckle an image page, regardless of the mode the 
        /// current engine thread is in.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPage">The handle of an existing page</param>
        /// <param name="method">Despeckle method</param>
        /// <param name="level">Level (1-100)</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecForceDespeckleImg(
            int sid, HRECPAGE hPage,
            DESPECKLE_METHOD method, int level
        )
        {
            // A null rectangle pointer stands for the whole page area.
            return _kRecForceDespeckleImg(sid, hPage, IntPtr.Zero, method, level);
        }
        /// <summary>
        /// Argument order differs from REC_RGBA only in where alpha is given; both produce the same
        /// packed value.
        /// </summary>
        public static UInt32 REC_ARGB(int a, int r, int g, int b)
        {
            return REC_RGBA(r, g, b, a);
        }
        public static UInt32 REC_RGBA(int r, int g, int b, int a)
        {
            // Alpha occupies the top byte; for example REC_RGBA(1, 2, 3, 4) gives 0x04030201.
            return REC_RGB(r, g, b) | (UInt32)(a << 24);
        }
        public static UInt32 REC_RGB(int r, int g, int b)
        {
            // Red is in the low byte, green in the next and blue in the third, the reverse of the
            // usual 0xRRGGBB layout: REC_RGB(0x12, 0x34, 0x56) gives 0x00563412. Components above
            // 255 or below zero spill into the neighbouring bytes because nothing masks them.
            return (UInt32)((r) | (g << 8) | (b << 16));
        }
        public static byte REC_GetAValue(UInt32 argb)
        {
            return (byte)((argb >> 24) & 0xff);
        }
        /// <summary>
        /// The top byte carries colour flags when it is not used as alpha, so this reads the same
        /// bits as REC_GetAValue.
        /// </summary>
        public static byte REC_GetColorFlags(UInt32 argb)
        {
            return REC_GetAValue(argb);
        }
        public static byte REC_GetRValue(UInt32 argb)
        {
            // The getters mirror REC_RGB: red is bits 0-7, green 8-15, blue 16-23, alpha or flags
            // 24-31.
            return (byte)(argb & 0xff);
        }
        public static byte REC_GetGValue(UInt32 argb)
        {
            return (byte)(((argb) >> 8) & 0xff);
        }
        public static byte REC_GetBValue(UInt32 argb)
        {
            return (byte)(((argb) >> 16) & 0xff);
        }
        /// <summary>
        /// This API fills part of an image with the specified color.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPage">The handle of an existing page</param>
        /// <param name="lpRect">Area to be filled</param>
        /// <param name="color">A 32bit RGB or Gray color</param>
        /// <param name="flags">Fill area flags</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecFillImgArea(
            int sid, HRECPAGE hPage, RECT lpRect, uint color,
            FILLAREA_FLAGS flags)
        {
            return _kRecFillImgArea(sid, hPage, ref lpRect, color, flags);
        }
        /// <summary>
        /// This API fills part of an image with the specified color.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPage">The handle of an existing page</param>
        /// <param name="color">A 32bit RGB or Gray color</param>
        /// <param name="flags">Fill area flags</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecFillImgArea(
            int sid, HRECPAGE hPage, uint color,
            FILLAREA_FLAGS flags)
        {
            // A null rectangle pointer makes the fill cover the whole image.
            return _kRecFillImgArea(sid, hPage, IntPtr.Zero, color, flags);
        }
        /// <summary>
        /// This API can be used to copy a selected area of an image to 
        /// another page at the same resolution. The destination area will be 
        /// stretched/shrunk automatically to be the same size as the area to 
        /// be copied. 
        /// The destination and source areas must not overlap.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPageDst">The handle of an existing page (destination)</param>
        /// <param name="rectDst">Area to be replaced in dest page</param>
        /// <param name="hPageSrc">The handle of an existing page (source)</param>	
        /// <param name="rectSrc">Area to be copied</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecCopyImgArea(
            int sid, HRECPAGE hPageDst, RECT rectDst,
            HRECPAGE hPageSrc, RECT rectSrc
        )
        {
            return _kRecCopyImgArea(sid, hPageDst, ref rectDst, hPageSrc, ref rectSrc);
        }
        /// <summary>
        /// This API can be used to copy a selected area of an image to 
        /// another page at the same resolution. The destination area will be 
        /// stretched/shrunk automatically to be the same size as the area to 
        /// be copied. 
        /// The destination and source areas must not overlap.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPageDst">The handle of an existing page (destination)</param>
        /// <param name="hPageSrc">The handle of an existing page (source)</param>		
        /// <param name="rectSrc">Area to be copied</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecCopyImgArea(
            int sid, HRECPAGE hPageDst,
            HRECPAGE hPageSrc, RECT rectSrc
        )
        {
            // A null destination rectangle is passed, leaving the engine to choose the destination
            // area.
            return _kRecCopyImgArea(sid, hPageDst, IntPtr.Zero, hPageSrc, ref rectSrc);
        }
        /// <summary>
        /// This API can be used to copy a selected area of an image to 
        /// another page at the same resolution. The destination area will be 
        /// stretched/shrunk automatically to be the same size as the area to 
        /// be copied. 
        /// The destination and source areas must not overlap.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPageDst">The handle of an existing page (destination)</param>
        /// <param name="rectDst">Area to be replaced in dest page</param>
        /// <param name="hPageSrc">The handle of an existing page (source)</param>		
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecCopyImgArea(
            int sid, HRECPAGE hPageDst, RECT rectDst,
            HRECPAGE hPageSrc
        )
        {
            // A null source rectangle is passed, so the whole source image is taken.
            return _kRecCopyImgArea(sid, hPageDst, ref rectDst, hPageSrc, IntPtr.Zero);
        }
        /// <summary>
        /// This API can be used to copy a selected area of an image to 
        /// another page at the same resolution. The destination area will be 
        /// stretched/shrunk automatically to be the same size as the area to 
        /// be copied. 
        /// The destination and source areas must not overlap.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPageDst">The handle of an existing page (destination)</param>
        /// <param name="hPageSrc">The handle of an existing page (source)</param>			
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecCopyImgArea(
            int sid, HRECPAGE hPageDst, HRECPAGE hPageSrc
        )
        {
            // Both rectangles are null, so the whole source page is copied onto the whole
            // destination page.
            return _kRecCopyImgArea(sid, hPageDst, IntPtr.Zero, hPageSrc, IntPtr.Zero);
        }



        /// <summary>
        /// Merge overloads follow the same null-pointer scheme as kRecCopyImgArea; color is the
        /// value treated as transparent in the source.
        /// </summary>
        public static RECERR kRecMergeImgArea(
            int sid,
            HRECPAGE hPageDst, RECT rectDst,
            HRECPAGE hPageSrc, RECT rectSrc,
            UInt32 color)
        {
            return _kRecMergeImgArea(sid, hPageDst, ref rectDst, hPageSrc, ref rectSrc, color);
        }
        public static RECERR kRecMergeImgArea(
            int sid,
            HRECPAGE hPageDst,
            HRECPAGE hPageSrc, RECT rectSrc,
            UInt32 color)
        {
            // A null destination rectangle is passed for the area to be replaced.
            return _kRecMergeImgArea(sid, hPageDst, IntPtr.Zero, hPageSrc, ref rectSrc, color);
        }
        /// <summary>
        /// This API can be used to merge a selected area of an image to 
        /// another page. The destination area will be stretched/shrunk 
        /// automatically to be the same size as the area to be merged. 
        /// The destination and source areas must not overlap.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPageDst">The handle of an existing page (destination)</param>
        /// <param name="rectDst">Area to be replaced in dest page</param>
        /// <param name="hPageSrc">The handle of an existing page (source)</param>		
        /// <param name="color">Transparent color</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecMergeImgArea(
            int sid,
            HRECPAGE hPageDst, RECT rectDst,
            HRECPAGE hPageSrc,
            UInt32 color)
        {
            // A null source rectangle is passed so the whole source image is merged.
            return _kRecMergeImgArea(sid, hPageDst, ref rectDst, hPageSrc, IntPtr.Zero, color);
        }
        /// <summary>
        /// This API can be used to merge a selected area of an image to 
        /// another page. The destination area will be stretched/shrunk 
        /// automatically to be the same size as the area to be merged. 
        /// The destination and source areas must not overlap.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hPageDst">The handle of an existing page (destination)</param>
        /// <param name="hPageSrc">The handle of an existing page (source)</param>		
        /// <param name="color">Transparent color</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecMergeImgArea(
            int sid,
            HRECPAGE hPageDst,
            HRECPAGE hPageSrc,
            UInt32 color)
        {
            // Both rectangles are null, so whole pages are merged.
            return _kRecMergeImgArea(sid, hPageDst, IntPtr.Zero, hPageSrc, IntPtr.Zero, color);
        }
        /// <summary>
        /// This API removes the punch holes of the requested ROIs of the given page.
        /// </summary>
        /// <param name="sid">sid Session Id</param>
        /// <param name="hPage">The handle of an existing page</param>
        /// <param name="Holes">Rect array of Punch Holes to remove</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecRemovePunchHoles(int sid, HRECPAGE hPage, RECT[] Holes)
        {
            int pnCount = Holes.Length;
            // The holes are marshalled into one unmanaged block of Holes.Length RECTs because the
            // native call takes a pointer to a RECT array and its count. A null Holes throws
            // before anything is allocated.
            IntPtr hHoles = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RECT)) * Holes.Length);
            try
            {
                // The managed array is copied in before the call; the engine reads the holes from
                // this block rather than detecting them.
                MoveMemory(hHoles, Holes, Marshal.SizeOf(typeof(RECT)) * Holes.Length);
                // Only PHOLE_REMOVE is set and no ROIs are given; the diameter bounds 0 and
                // UInt32.MaxValue accept every size, so each listed hole is removed as given.
                return _kRecRemovePunchHoles(sid, hPage, IntPtr.Zero, 0, ref hHoles, ref pnCount, PHOLE_FLAGS.PHOLE_REMOVE, 0, UInt32.MaxValue);
            }
            finally
            {
                // The block is freed in finally so it is released even if the call throws; it was
                // allocated here, so it is freed with FreeHGlobal, not _kRecFree.
                Marshal.FreeHGlobal(hHoles);
            }
        }
        /// <summary>
        /// This API detects the punch holes of the requested ROIs of the given page.
        /// </summary>
        /// <param name="sid">sid Session Id</param>
        /// <param name="hPage">The handle of an existing page</param>
        /// <param name="ROIs">RECTs. ROI To find the punch holes</param>
        /// <param name="Holes">(Output) Rect array of Punch Holes </param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecDetectPunchHoles(int sid, HRECPAGE hPage, RECT[] ROIs, out RECT[] Holes, uint minDiameter, uint maxDiameter)
        {
            int pnCount = 0;
            IntPtr lpHoles = IntPtr.Zero;
            // The engine allocates lpHoles and sets pnCount; nothing is passed in through them.
            RECERR ret = _kRecRemovePunchHoles(sid, hPage, ROIs, ROIs.Length, ref lpHoles, ref pnCount,
                PHOLE_FLAGS.PHOLE_DETECT, minDiameter, maxDiameter);
            // No holes found, or no buffer returned, yields a null array rather than an empty one,
            // and the engine's code is returned as is, which may be an error.
            if(lpHoles == IntPtr.Zero || pnCount == 0)
            {
                Holes = null;
                return ret;
            }
            try
            {
                Holes = new RECT[pnCount];
                // The engine's buffer is copied into the managed array before it is released, so
                // Holes stays valid afterwards.
                MoveMemory(Holes, lpHoles, pnCount * Marshal.SizeOf(typeof(RECT)));
            }
            finally
            {
                // The engine-owned buffer is released with _kRecFree in finally, even if the copy
                // throws.
                _kRecFree(lpHoles);
            }
            return ret;
        }
        /// <summary>
        /// This API detects the punch holes of the given page.
        /// </summary>
        /// <param name="sid">sid Session Id</param>
        /// <param name="hPage">The handle of an existing page</param>
        /// <param name="Holes">(Output) Rect array of Punch Holes </param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecDetectPunchHoles(int sid, HRECPAGE hPage, out RECT[] Holes, uint minDiameter, uint maxDiameter)
        {
            int pnCount = 0;
            IntPtr lpHoles = IntPtr.Zero;
            // Without ROIs the whole page is searched.
            RECERR ret = _kRecRemovePunchHoles(sid, hPage, IntPtr.Zero, 0, ref lpHoles, ref pnCount,
                PHOLE_FLAGS.PHOLE_DETECT, minDiameter, maxDiameter);
            if(lpHoles == IntPtr.Zero || pnCount == 0)
            {
                Holes = null;
                return ret;
            }
            try
            {
                Holes = new RECT[pnCount];
                MoveMemory(Holes, lpHoles, pnCount * Marshal.SizeOf(typeof(RECT)));
            }
            finally
            {
                _kRecFree(lpHoles);
            }
            return ret;
        }
        /// <summary>
        /// This API detects and removes the punch holes of the requested ROIs of the given page.
        /// </summary>
        /// <param name="sid">sid Session Id</param>
        /// <param name="hPage">The handle of an existing page</param>
        /// <param name="ROIs">RECTs. ROI To find the punch holes</param>
        /// <param name="Holes">(Output) Rect array of Punch Holes </param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecDetectAndRemovePunchHoles(int sid, HRECPAGE hPage, RECT[] ROIs, out RECT[] Holes, uint minDiameter, uint maxDiameter)
        {
            int pnCount = 0;
            IntPtr lpHoles = IntPtr.Zero;
            // Both flags are set, so the holes found are also removed from the page and their
            // rectangles returned.
            RECERR ret = _kRecRemovePunchHoles(sid, hPage, ROIs, ROIs.Length, ref lpHoles, ref pnCount,
                PHOLE_FLAGS.PHOLE_DETECT | PHOLE_FLAGS.PHOLE_REMOVE, minDiameter, maxDiameter);
            if(lpHoles == IntPtr.Zero || pnCount == 0)
            {
                Holes = null;
                return ret;
            }
            try
            {
                Holes = new RECT[pnCount];
                MoveMemory(Holes, lpHoles, pnCount * Marshal.SizeOf(typeof(RECT)));
            }
            finally
            {
                _kRecFree(lpHoles);
            }
            return ret;
        }
        /// <summary>
        /// This API detects and removes the punch holes of the given page.
        /// </summary>
        /// <param name="sid">sid Session Id</param>
        /// <param name="hPage">The handle of an existing page</param>
        /// <param name="Holes">(Output) Rect array of Punch Holes </param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecDetectAndRemovePunchHoles(int sid, HRECPAGE hPage, out RECT[] Holes, uint minDiameter, uint maxDiameter)
        {
            int pnCount = 0;
            IntPtr lpHoles = IntPtr.Zero;
            RECERR ret = _kRecRemovePunchHoles(sid, hPage, IntPtr.Zero, 0, ref lpHoles, ref pnCount,
                PHOLE_FLAGS.PHOLE_DETECT | PHOLE_FLAGS.PHOLE_REMOVE, minDiameter, maxDiameter);
            if(lpHoles == IntPtr.Zero || pnCount == 0)
            {
                Holes = null;
                return ret;
            }
            try
            {
                Holes = new RECT[pnCount];
                MoveMemory(Holes, lpHoles, pnCount * Marshal.SizeOf(typeof(RECT)));
            }
            finally
            {
                _kRecFree(lpHoles);
            }
            return ret;
        }
        public static RECERR kRecStartWriteImgEx(int sid, [In] IMG_INFO img, START_CONV flags,
            out IntPtr handle)
        {
            // A null pointer is passed for the extra argument of the full overload.
            return kRecStartWriteImgEx(sid, img, flags, IntPtr.Zero, out handle);
        }
        /// <summary>
        /// This API classifies a page in an already classified document.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hDCProject">Handle to a DC project</param>
        /// <param name="hPage">The handle of an existing page</param>
        /// <param name="bestClass">Class handle with highest confidence</param>
        /// <param name="confidence">Confidence of class</param>
        /// <param name="pClassifyInfos">Array of class information (unordered)</param>
        /// <param name="isClassfied">Confident in classification </param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecClassifyPage(
            int sid,
            HRECDCPROJ hDCProject,
            HRECPAGE hPage,
            out HRECDCCLASS bestClass,
            out UInt32 confidence,
            out CLASSIFY_INFO[] pClassifyInfos,
            out Boolean isClassfied)
        {
            pClassifyInfos = null;
            bestClass = IntPtr.Zero;
            IntPtr ppClassifyInfo;
            int pnClassifyInfoCount;
            RECERR retValue = _kRecClassifyPage(sid, hDCProject, hPage, out bestClass,
                out confidence,
                out ppClassifyInfo, out pnClassifyInfoCount, out isClassfied);
            // The info array is built only when the engine reports entries, so pClassifyInfos
            // stays null when there are none or the call failed.
            if(pnClassifyInfoCount > 0)
            {
                pClassifyInfos = new CLASSIFY_INFO[pnClassifyInfoCount];
                IntPtr local = ppClassifyInfo;
                for(int i = 0; i < pnClassifyInfoCount; i++)
                {
                    pClassifyInfos[i] = new CLASSIFY_INFO();
                    Marshal.PtrToStructure(local, pClassifyInfos[i]);
                    // The native result is a packed array, so each element starts
                    // SizeOf(CLASSIFY_INFO) bytes after the last; the Int64 arithmetic keeps the
                    // address intact on 64-bit processes.
                    local = (IntPtr)((Int64)local + Marshal.SizeOf(typeof(CLASSIFY_INFO)));
                }
                // The whole array is freed once, after every element has been copied out; the free
                // happens only when the count is above zero.
                _kRecFree(ppClassifyInfo);
            }
            return retValue;
        }
        /// <summary>
        /// This API retrieves the text processor result of a page of a file for the given phase.
        /// </summary>
        /// <param name="hDCProject">Handle to a DC project</param>
        /// <param name="pFileName">Input file name</param>
        /// <param name="nPage">Page in the file</param>
        /// <param name="phase">Processing phase</param>
        /// <param name="pResult">The result string</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        internal static RECERR kRecGetDCTextProcessorResult(
            HRECDCPROJ hDCProject,
            String pFileName,
            Int32 nPage,
            Int32 phase,
            out String pResult)
        {
            IntPtr lpResult;
            RECERR retValue = _kRecGetDCTextProcessorResultW(hDCProject, pFileName, nPage, phase, out lpResult);
            // The result is read as a UTF-16 string, which must happen before the native buffer is
            // freed; a null pointer gives a null string.
            pResult = Marshal.PtrToStringUni(lpResult);
            _kRecFree(lpResult);
            return retValue;
        }
        /// <summary>
        /// This API classifies a page of a document file.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hDCProject">Handle to a DC project</param>
        /// <param name="pFileName">Input file name</param>
        /// <param name="nPage">Page in the file</param>
        /// <param name="phDCBestClass">Class with highest confidence </param>
        /// <param name="confidence">Confidence of class</param>
        /// <param name="pClassifyInfo">Array of class information</param>
        /// <param name="isConfident">Confident in classification</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecClassifyDocument(
            int sid,
            HRECDCPROJ hDCProject,
            String pFileName,
            Int32 nPage,
            out HRECDCCLASS phDCBestClass,
            out UInt32 confidence,
            out CLASSIFY_INFO[] pClassifyInfo,
            out Boolean isConfident)
        {
            pClassifyInfo = null;
            IntPtr ppClassifyInfo;
            int pnClassifyInfoCount = 0;
            phDCBestClass = IntPtr.Zero;
            confidence = 0;
            RECERR retValue = _kRecClassifyDocument(sid, hDCProject, pFileName, nPage,
                out phDCBestClass, out confidence, out ppClassifyInfo, out pnClassifyInfoCount, out isConfident);
            // As in kRecClassifyPage, entries are copied from a packed native array and the buffer
            // is then freed once.
            if(pnClassifyInfoCount > 0)
            {
                pClassifyInfo = new CLASSIFY_INFO[pnClassifyInfoCount];
                IntPtr local = ppClassifyInfo;
                for(int i = 0; i < pnClassifyInfoCount; i++)
                {
                    pClassifyInfo[i] = new CLASSIFY_INFO();
                    Marshal.PtrToStructure(local, pClassifyInfo[i]);
                    local = (IntPtr)((Int64)local + Marshal.SizeOf(typeof(CLASSIFY_INFO)));
                }
                _kRecFree(ppClassifyInfo);
            }
            return retValue;
        }
        /// <summary>
        /// This API starts the dictionary classification of a single text string. 
        /// The classes are inspected to determine which class best represents the 
        /// specified text. Class inspection progresses in the order the document 
        /// classes were created. The first class inspected is the last document 
        /// class created in the project. The first class to provide all the 
        /// specified text attributes is selected as the best class for the text.
        /// </summary>
        /// <param name="sid">Session Id</param>
        /// <param name="hDCProject">Handle to a DC project</param>
        /// <param name="pText">Text string to classify</param>
        /// <param name="phDCBestClass">Class with highest confidence </param>
        /// <param name="confidence">Confidence of class</param>
        /// <param name="pClassifyInfo">Array of class information</param>
        /// <param name="isConfident">Confident in classification</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecClassifyText(
            int sid,
            HRECDCPROJ hDCProject,
            String pText,
            out HRECDCCLASS phDCBestClass,
            out UInt32 confidence,
            out CLASSIFY_INFO[] pClassifyInfo,
            out Boolean isConfident)
        {
            pClassifyInfo = null;
            IntPtr ppClassifyInfo;
            int pnClassifyInfoCount = 0;
            phDCBestClass = IntPtr.Zero;
            confidence = 0;
            RECERR retValue = _kRecClassifyText(sid, hDCProject, pText,
                out phDCBestClass, out confidence, out ppClassifyInfo, out pnClassifyInfoCount, out isConfident);
            // As in kRecClassifyPage, entries are copied from a packed native array and the buffer
            // is then freed once.
            if(pnClassifyInfoCount > 0)
            {
                pClassifyInfo = new CLASSIFY_INFO[pnClassifyInfoCount];
                IntPtr local = ppClassifyInfo;
                for(int i = 0; i < pnClassifyInfoCount; i++)
                {
                    pClassifyInfo[i] = new CLASSIFY_INFO();
                    Marshal.PtrToStructure(local, pClassifyInfo[i]);
                    local = (IntPtr)((Int64)local + Marshal.SizeOf(typeof(CLASSIFY_INFO)));
                }
                _kRecFree(ppClassifyInfo);
            }
            return retValue;
        }
        /// <summary>
        /// This API retrieves a handle to a specified class name in a dictionary classified document.
        /// </summary>
        /// <param name="hDCClass">Class handle </param>
        /// <param name="ppName">Class name </param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        public static RECERR kRecGetDCClassName(HRECDCCLASS hDCClass, out String ppName)
        {
            IntPtr lpName;
            RECERR retValue = _kRecGetDCClassName(hDCClass, out lpName);
            // Every string getter in this group copies the engine's UTF-16 buffer into a managed
            // string and then releases it with _kRecFree; the copy must come first.
            ppName = Marshal.PtrToStringUni(lpName);
            _kRecFree(lpName);
            return retValue;
        }
        /// <summary>
        /// This API gets the folder of the classification class.
        /// </summary>
        internal static RECERR kRecGetDCClassFolder(HRECDCCLASS hDCClass, out String ppFolder)
        {
            IntPtr lpFolder;
            RECERR retValue = _kRecGetDCClassFolder(hDCClass, out lpFolder);
            ppFolder = Marshal.PtrToStringUni(lpFolder);
            _kRecFree(lpFolder);
            return retValue;
        }
        /// <summary>
        /// This API retrieves a specified document class attribute string.
        /// </summary>
        /// <param name="hDCClass">The handle of the document class</param>
        /// <param name="pKey">The attribute key string</param>
        /// <param name="ppValue">The attribute value string</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        internal static RECERR kRecGetDCClassAttribute(HRECDCCLASS hDCClass, String pKey, out String ppValue)
        {
            IntPtr lpValue;
            RECERR retValue = _kRecGetDCClassAttribute(hDCClass, pKey, out lpValue);
            ppValue = Marshal.PtrToStringUni(lpValue);
            _kRecFree(lpValue);
            return retValue;
        }
        /// <summary>
        /// This API retrieves a first document class attribute string. 
        /// An application can call this function multiple times to receive 
        /// all of the document class attributes. The attributes are 
        /// retrieved in the order they were specified in the document class. 
        /// When there are no more attributes available, the API returns 
        /// REC_NODOCATTR.
        /// </summary>
        /// <param name="hDCClass">The handle of the document class</param>
        /// <param name="pprevKey">Identifies previous key string allocated by a previous call to this API</param>
        /// <param name="ppKey">The attribute key string</param>
        /// <param name="ppValue">The attribute value string</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        internal static RECERR kRecGetNextDCClassAttribute(HRECDCCLASS hDCClass, String pprevKey, out String ppKey, out String ppValue)
        {
            IntPtr lpKey;
            IntPtr lpValue;
            // Key and value are separate engine allocations, so both are freed; pprevKey chains
            // calls so that each call returns the attribute after it.
            RECERR retValue = _kRecGetNextDCClassAttribute(hDCClass, pprevKey, out lpKey, out lpValue);
            ppKey = Marshal.PtrToStringUni(lpKey);
            ppValue = Marshal.PtrToStringUni(lpValue);
            _kRecFree(lpKey);
            _kRecFree(lpValue);
            return retValue;
        }
        /// <summary>
        /// This API retrieves the path to an original document used to 
        /// create a specified document classification.
        /// </summary>
        /// <param name="hDCDocument">The handle of the document class</param>
        /// <param name="ppPath">The path of the document</param>
        /// <param name="nPage">The page number of the document</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        internal static RECERR kRecGetDCDocumentOriginalPath(HRECDCDOC hDCDocument, out String ppPath, out Int32 nPage)
        {
            IntPtr lpPath;
            RECERR retValue = _kRecGetDCDocumentOriginalPath(hDCDocument, out lpPath, out nPage);
            ppPath = Marshal.PtrToStringUni(lpPath);
            _kRecFree(lpPath);
            return retValue;
        }
        /// <summary>
        /// This API retrieves a specified document class attribute string.
        /// </summary>
        /// <param name="hDCDocument">The handle of the document class</param>
        /// <param name="Key">The attribute key string</param>
        /// <param name="Value">Receives document class attribute value strings which are reserved 
        /// words in the class definition or passed in by the application 
        /// when the document class is created.</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        internal static RECERR kRecGetDCDocumentAttribute(HRECDCDOC hDCDocument, String Key, out String Value)
        {
            IntPtr lpValue;
            RECERR retValue = _kRecGetDCDocumentAttribute(hDCDocument, Key, out lpValue);
            Value = Marshal.PtrToStringUni(lpValue);
            _kRecFree(lpValue);
            return retValue;
        }
        /// <summary>
        /// This API retrieves a first document class attribute string. An application 
        /// can call this function multiple times to receive all of the document class 
        /// attributes. The attributes are retrieved in the order they were specified in 
        /// the document class. When there are no more attributes available, the API 
        /// returns REC_NODOCATTR.
        /// </summary>
        /// <param name="hDCDocument">The handle of the document class</param>
        /// <param name="prevKey">Identifies first key string allocated by a previous call to this API</param>
        /// <param name="ppKey">The attribute key string (NULL if no attribute)</param>
        /// <param name="ppValue">The attribute value string (NULL if no attribute)</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        internal static RECERR kRecGetNextDCDocumentAttribute(HRECDCDOC hDCDocument, String prevKey, out String ppKey, out String ppValue)
        {
            IntPtr lpKey;
            IntPtr lpValue;
            // Key and value are separate engine allocations and are freed separately; either may
            // be null when no attribute remains.
            RECERR retValue = _kRecGetNextDCDocumentAttribute(hDCDocument, prevKey, out lpKey, out lpValue);
            ppKey = Marshal.PtrToStringUni(lpKey);
            ppValue = Marshal.PtrToStringUni(lpValue);
            _kRecFree(lpKey);
            _kRecFree(lpValue);
            return retValue;
        }
        /// <summary>
        /// Retrieves the list of warnings reported during a 
        /// the dictionary classification process (kRecClassifyDocument). 
        /// The warnings refer to any class being inspected to classify a 
        /// document. These are only warnings and do not mean the 
        /// dictionary classification process has been stopped.
        /// </summary>
        /// <param name="hDCDocument">The handle of document class to retrieve warnings from</param>
        /// <param name="text">The warning message</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        internal static RECERR kRecGetDCDocumentWarnings(HRECDCDOC hDCDocument, out String text)
        {
            IntPtr lpText;
            RECERR retValue = _kRecGetDCDocumentWarningsW(hDCDocument, out lpText);
            text = Marshal.PtrToStringUni(lpText);
            _kRecFree(lpText);
            return retValue;
        }
        /// <summary>
        /// This API retrieves the list of warnings reported during the dictionary classification process
        /// (kRecClassifyDocument). The warnings refer to any class being inspected to classify a document. 
        /// These are only warnings and do not mean the dictionary classification process has been stopped.
        /// </summary>
        /// <param name="hDCClass">The handle of document class to retrieve warnings from</param>
        /// <param name="text">The warning message</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        internal static RECERR kRecGetDCClassWarnings(HRECDCCLASS hDCClass, out String text)
        {
            IntPtr lpText;
            RECERR retValue = _kRecGetDCClassWarningsW(hDCClass, out lpText);
            text = Marshal.PtrToStringUni(lpText);
            _kRecFree(lpText);
            return retValue;
        }
        /// <summary>
        /// Retrieves the list of warnings reported during creation of the DC Project data file.
        /// </summary>
        /// <param name="hDCProject">The handle of document class to retrieve warnings from</param>
        /// <param name="text">The warning message was written</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        internal static RECERR kRecGetDCProjectWarnings(HRECDCPROJ hDCProject, out String text)
        {
            IntPtr lpText;
            RECERR retValue = _kRecGetDCProjectWarningsW(hDCProject, out lpText);
            text = Marshal.PtrToStringUni(lpText);
            _kRecFree(lpText);
            return retValue;
        }
        /// <summary>
        /// Get LOG file name
        /// </summary>
        /// <param name="hDCProject">The handle of the project data file</param>
        /// <param name="pFileName">Input file name</param>
        /// <param name="nPage">Page in the file</param>
        /// <param name="pLogFileName">File path to the LOG file</param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        internal static RECERR kRecGetDCLogFileName(
            HRECDCPROJ hDCProject,
            String pFileName,
            Int32 nPage,
            out String pLogFileName)
        {
            IntPtr lpLogFileName;
            RECERR retValue = _kRecGetDCLogFileName(hDCProject, pFileName, nPage, out lpLogFileName);
            pLogFileName = Marshal.PtrToStringUni(lpLogFileName);
            _kRecFree(lpLogFileName);
            return retValue;
        }
        /// <summary>
        /// This API retrieves the list of image file extensions that can be exported.
        /// </summary>
        /// <param name="format">Image format to be retrieved</param>
        /// <param name="extensions">Null-terminated string containing list of extensions 
        /// accepted by the specified image format. Each extension is separated by a ";" 
        /// or "," character.
        /// </param>
        /// <returns>Returns RECERR.OK or an error code (See RECERR)</returns>
        internal static RECERR kRecGetImgFileExtensions(
            IMF_FORMAT format,
            out String extensions)
        {
            IntPtr lpExtensions;
            RECERR retValue = _kRecGetImgFileExtensions(format, out lpExtensions);
            // The string is kept as the engine returned it, so splitting on its separators is left
            // to the caller.
            extensions = Marshal.PtrToStringUni(lpExtensions);
            _kRecFree(lpExtensions);
            return retValue;
        }
    }
}
