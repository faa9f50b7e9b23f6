/*
 * Runs RecAPI image functions on small synthetic pages. It covers loading from memory, reading
 * areas back in several layouts, putting and getting SkiaSharp bitmaps, and rotating, inverting,
 * filling, copying and merging areas. It also covers transforms and palettes, direct buffer
 * access, saving BMP and TIFF files, and cleanup of lines, speckles, punch holes and red eye. Load
 * packs a per-pixel callback into a top-down, DWORD-padded buffer, and every call uses the one
 * collection from Sid, whose image format matches that layout. At and Px check results by reading
 * buffers with the BytesPerLine the engine returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using OmniPageCSDK.ArgTypes;
using OmniPageCSDK.CAPI;
using SkiaSharp;
using Xunit;

namespace CAPI.Tests
{
    public class ImageTests
    {
        const RECERR OK = RECERR.REC_OK;
        const IMAGEINDEX CUR = IMAGEINDEX.II_CURRENT;
        /// <summary>
        /// -1 means no collection yet. The first Sid call creates one, and every later test in the
        /// run reuses it.
        /// </summary>
        static int sid = -1;

        static void Ok(RECERR rc) => Assert.Equal(OK, rc);

        // A collection of its own, its buffers top-down, DWORD-padded, B,G,R.
        static int Sid()
        {
            // The engine must be started before a collection can be created. Since tests run one
            // at a time, the lazy check needs no locking.
            Engine.Start();
            if (sid < 0)
            {
                sid = RecAPI.kRecCreateSettingsCollection(0);
                Ok(RecAPI.kRecSetImgFormat(sid, IMG_LINEORDER.TOP_DOWN, IMG_PADDING.PAD_DWORDBOUNDARY, IMG_RGBORDER.COLOR_BGR));
            }
            return sid;
        }

        // Loads a w x h page; px gives each pixel's bytes (grey, or B,G,R[,A]).
        static IntPtr Load(int w, int h, int bpp, Func<int, int, byte[]> px)
        {
            // n is bytes per pixel, and bpl rounds each row up to a multiple of 4: three 24-bit
            // pixels take 9 bytes and become 12, three grey pixels take 3 bytes and become 4. Only
            // whole-byte depths work here, since n is bpp / 8.
            int n = bpp / 8, bpl = (w * n + 3) / 4 * 4;
            byte[] buf = new byte[bpl * h];
            // Each callback result is copied at its row and column offset, so px must return at
            // least n bytes or Array.Copy throws.
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    Array.Copy(px(x, y), 0, buf, y * bpl + x * n, n);
            // Later assertions check this per-axis DPI of 300 by 200; stretching to double size,
            // for example, reports 600 by 400.
            IMG_INFO info = new IMG_INFO { Size = new SIZE(w, h), DPI = new SIZE(300, 200), BitsPerPixel = (ushort)bpp, BytesPerLine = (uint)bpl };
            // Pinning stops the GC from moving buf while the engine reads it through the raw
            // address. The handle is freed in finally even when the assertion fails.
            GCHandle pin = GCHandle.Alloc(buf, GCHandleType.Pinned);
            try
            {
                Ok(RecAPI.kRecLoadImgM(Sid(), pin.AddrOfPinnedObject(), info, out IntPtr page));
                return page;
            }
            finally
            {
                pin.Free();
            }
        }

        static IntPtr Grey(int w, int h, Func<int, int, int> v)
        {
            // Grey pages use one byte per pixel, taken from v and truncated to a byte.
            return Load(w, h, 8, (x, y) => new[] { (byte)v(x, y) });
        }

        static byte[] At(IMG_INFO info, byte[] buf, int x, int y)
        {
            // Max keeps n at 1 when BitsPerPixel is below 8.
            int n = Math.Max(1, info.BitsPerPixel / 8);
            return buf.Skip((int)(y * info.BytesPerLine) + x * n).Take(n).ToArray();
        }

        // A pixel of the page's current image, its bytes packed little-endian.
        static int Px(IntPtr page, int x, int y)
        {
            // Px reads the whole current image on each call, so it reflects every edit made so
            // far.
            Ok(RecAPI.kRecGetImgArea(Sid(), page, CUR, out IMG_INFO info, out byte[] buf));
            return C(At(info, buf, x, y));
        }

        static int C(params byte[] b)
        {
            // Byte i is shifted by 8*i. C(30, 20, 10) is 30 + 20*256 + 10*65536, so a B,G,R pixel
            // compares with its B byte lowest.
            return b.Select((v, i) => v << (8 * i)).Sum();
        }

        static SKBitmap Bitmap(int w, int h, SKColorType type, Func<int, int, byte[]> px)
        {
            // Gray8 bitmaps are opaque. Colour bitmaps use premultiplied alpha, which leaves the
            // alpha-255 pixels these tests write unchanged.
            SKBitmap bmp = new SKBitmap(new SKImageInfo(w, h, type, type == SKColorType.Gray8 ? SKAlphaType.Opaque : SKAlphaType.Premul));
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    byte[] b = px(x, y);
                    // Raw bytes go straight into pixel memory at RowBytes per row, so px must
                    // return exactly BytesPerPixel bytes in the bitmap's own channel order.
                    Marshal.Copy(b, 0, bmp.GetPixels() + y * bmp.RowBytes + x * b.Length, b.Length);
                }
            return bmp;
        }

        static byte[] BmpPx(SKBitmap bmp, int x, int y)
        {
            byte[] b = new byte[bmp.BytesPerPixel];
            Marshal.Copy(bmp.GetPixels() + y * bmp.RowBytes + x * b.Length, b, 0, b.Length);
            return b;
        }

        static RECT R(int left, int top, int right, int bottom) => new RECT { left = left, top = top, right = right, bottom = bottom };

        static POINT P(int x, int y) => new POINT { x = x, y = y };

        /// <summary>
        /// Every pixel gets distinct B,G,R bytes. For example, Rgb(3, 2) is {30, 100, 6}.
        /// </summary>
        static byte[] Rgb(int x, int y) => new[] { (byte)(10 * x), (byte)(50 * y), (byte)(x + y + 1) };

        [Fact]
        public void LoadedPage_ReadsBackAsWholeRectangleStretchedAndInOtherLayouts()
        {
            IntPtr page = Load(4, 3, 24, Rgb);
            Ok(RecAPI.kRecGetImgInfo(Sid(), page, IMAGEINDEX.II_ORIGINAL, out IMG_INFO info));
            // The original image keeps the size, DPI and depth given to Load.
            Assert.Equal((4, 3, 300, 200, 24), (info.Size.cx, info.Size.cy, info.DPI.cx, info.DPI.cy, (int)info.BitsPerPixel));

            Ok(RecAPI.kRecGetImgArea(Sid(), page, CUR, out info, out byte[] all));
            // Four pixels of 3 bytes make 12 bytes, already a DWORD multiple.
            Assert.Equal(12u, info.BytesPerLine);
            Assert.Equal(Rgb(3, 2), At(info, all, 3, 2));

            // R(1,1,3,3) has exclusive right and bottom, so the area is 2 wide with its 6 bytes
            // padded to 8. Area pixel (1,1) is page pixel (2,2).
            Ok(RecAPI.kRecGetImgArea(Sid(), page, CUR, R(1, 1, 3, 3), out info, out byte[] part));
            Assert.Equal((2, 8u), (info.Size.cx, info.BytesPerLine));
            Assert.Equal(Rgb(2, 2), At(info, part, 1, 1));

            // Stretching 4x3 to 8x6 doubles the DPI to 600x400. Target pixel (5,3) comes from
            // source (5/2, 3/2) = (2,1) by integer division.
            Ok(RecAPI.kRecGetImgArea(Sid(), page, CUR, new SIZE(8, 6), out info, out byte[] big));
            Assert.Equal((8, 6, 600, 400), (info.Size.cx, info.Size.cy, info.DPI.cx, info.DPI.cy));
            Assert.Equal(Rgb(2, 1), At(info, big, 5, 3));

            // Bottom-up, R,G,B, rows to the byte; then converted to 32 bpp B,G,R,A.
            Ok(RecAPI.kRecGetImgAreaEx(Sid(), page, CUR, IMG_STRETCHMODE.STRETCH_DELETE, IMG_LINEORDER.BOTTOM_UP,
                IMG_RGBORDER.COLOR_RGB, true, IMG_PADDING.PAD_BYTEBOUNDARY, out info, out byte[] ex));
            // Byte padding leaves 12 bytes per row. Bottom-up order puts page row 0 in buffer row
            // 2 of 3, and COLOR_RGB reverses each B,G,R triple.
            Assert.Equal((24, 12u), ((int)info.BitsPerPixel, info.BytesPerLine));
            Assert.Equal(Rgb(1, 0).Reverse(), At(info, ex, 1, 2));
            Ok(RecAPI.kRecGetImgAreaEx(Sid(), page, CUR, IMG_STRETCHMODE.STRETCH_DELETE, IMG_LINEORDER.TOP_DOWN,
                IMG_RGBORDER.COLOR_BGRA, true, IMG_PADDING.PAD_DWORDBOUNDARY, out info, out ex));
            // With COLOR_BGRA the 24-bit page comes back at 32 bits: the original B,G,R bytes
            // followed by alpha 255.
            Assert.Equal(32, (int)info.BitsPerPixel);
            Assert.Equal(Rgb(3, 1).Append((byte)255), At(info, ex, 3, 1));

            // After kRecFreeImg the handle is refused, and a later call on it returns
            // API_PARAMETER_ERR.
            Ok(RecAPI.kRecFreeImg(page));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecGetImgInfo(Sid(), page, CUR, out info));
        }

        [Fact]
        public void Bitmaps_PutAndGetBack_RoundTripTheirPixels()
        {
            // The 3x2 bitmap goes onto a white 6x4 page at (2,1), so R(2,1,5,3) reads back exactly
            // the bitmap's area as Bgra8888.
            IntPtr page = Load(6, 4, 32, (x, y) => new byte[] { 255, 255, 255, 255 });
            using (SKBitmap bgra = Bitmap(3, 2, SKColorType.Bgra8888, (x, y) => new byte[] { (byte)(x * 70), (byte)(y * 90), 33, 255 }))
            {
                Ok(RecAPI.kRecPutImgArea(Sid(), bgra, page, 2, 1));
                Ok(RecAPI.kRecGetImgArea(Sid(), page, CUR, R(2, 1, 5, 3), out IMG_INFO info, out SKBitmap back));
                Assert.Equal((SKColorType.Bgra8888, 3, 2), (back.ColorType, back.Width, back.Height));
                Assert.Equal(BmpPx(bgra, 2, 1), BmpPx(back, 2, 1));
            }
            // The bytes are written as R,G,B,A and read as BGRA. Pixel (1,1) is R 200, G 100, B
            // 100, so it comes back as 100, 100, 200, 255.
            using (SKBitmap rgba = Bitmap(2, 2, SKColorType.Rgba8888, (x, y) => new byte[] { 200, (byte)(x * 100), (byte)(y * 100), 255 }))
            {
                Ok(RecAPI.kRecPutImgArea(Sid(), rgba, page, 0, 0));
                Ok(RecAPI.kRecGetImgAreaEx(Sid(), page, CUR, R(0, 0, 2, 2), IMG_STRETCHMODE.STRETCH_DELETE,
                    IMG_LINEORDER.TOP_DOWN, IMG_RGBORDER.COLOR_BGRA, true, IMG_PADDING.PAD_DWORDBOUNDARY, out IMG_INFO info, out SKBitmap back));
                Assert.Equal(new byte[] { 100, 100, 200, 255 }, BmpPx(back, 1, 1));
            }
            // A Gray8 bitmap goes onto an 8-bit page and comes back as Gray8 with the same bytes.
            IntPtr grey = Grey(5, 3, (x, y) => 255);
            using (SKBitmap gray = Bitmap(5, 3, SKColorType.Gray8, (x, y) => new[] { (byte)(x * 50 + y) }))
            {
                Ok(RecAPI.kRecPutImgArea(Sid(), gray, grey, 0, 0));
                Ok(RecAPI.kRecGetImgArea(Sid(), grey, CUR, out IMG_INFO info, out SKBitmap back));
                Assert.Equal(SKColorType.Gray8, back.ColorType);
                Assert.Equal(BmpPx(gray, 4, 2), BmpPx(back, 4, 2));
            }
            // A 16-bit Rgb565 bitmap is refused with IMG_BITSPERPIXEL_ERR.
            using (SKBitmap rgb565 = new SKBitmap(new SKImageInfo(2, 2, SKColorType.Rgb565)))
                Assert.Equal(RECERR.IMG_BITSPERPIXEL_ERR, RecAPI.kRecPutImgArea(Sid(), rgb565, page, 0, 0));
        }

        [Fact]
        public void AreaEdits_ChangeExactlyTheirRectangle()
        {
            // 3 x 2 grey: 1 2 3 / 4 5 6.
            IntPtr page = Grey(3, 2, (x, y) => 1 + x + 3 * y);
            // These are the expected pixels, row by row, for each rotation. ROT_RIGHT and ROT_LEFT
            // make the image 2 wide and 3 high, which is why the index is split by the returned
            // width.
            var expected = new (IMG_ROTATE, int[])[] {
                (IMG_ROTATE.ROT_NO, new[] { 1, 2, 3, 4, 5, 6 }), (IMG_ROTATE.ROT_RIGHT, new[] { 4, 1, 5, 2, 6, 3 }),
                (IMG_ROTATE.ROT_DOWN, new[] { 6, 5, 4, 3, 2, 1 }), (IMG_ROTATE.ROT_LEFT, new[] { 3, 6, 2, 5, 1, 4 }),
                (IMG_ROTATE.ROT_MIRROR, new[] { 3, 2, 1, 6, 5, 4 }), (IMG_ROTATE.ROT_FLIP, new[] { 4, 5, 6, 1, 2, 3 }) };
            foreach (var (rot, px) in expected)
            {
                // Each pass is checked against the unrotated page, so the returned rotation is a
                // copy and the rotations do not accumulate.
                Ok(RecAPI.kRecRotateImgArea(Sid(), page, CUR, rot, out IMG_INFO info, out byte[] buf));
                int w = info.Size.cx;
                Assert.Equal(px, Enumerable.Range(0, 6).Select(i => (int)At(info, buf, i % w, i / w)[0]));
            }
            // Rotating the right 2x2 area (2 3 / 5 6) left gives 3 6 / 2 5, so bitmap pixel (1,0)
            // is 6.
            Ok(RecAPI.kRecRotateImgArea(Sid(), page, CUR, R(1, 0, 3, 2), IMG_ROTATE.ROT_LEFT, out IMG_INFO bi, out SKBitmap bmp));
            Assert.Equal((2, 2, 6), (bmp.Width, bmp.Height, (int)BmpPx(bmp, 1, 0)[0]));
            // A rectangle outside the 3x2 page fails and leaves the output buffer null.
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecRotateImgArea(Sid(), page, CUR, R(5, 5, 7, 7), IMG_ROTATE.ROT_LEFT, out bi, out byte[] none));
            Assert.Null(none);

            // r covers pixels (1,1) to (2,2) of this uniform 200 page.
            IntPtr dst = Load(4, 4, 24, (x, y) => new byte[] { 200, 200, 200 });
            RECT r = R(1, 1, 3, 3);
            // Inverting turns 200 into 55 inside r and leaves (3,3) outside it unchanged.
            Ok(RecAPI.kRecInvertImgArea(Sid(), dst, r));
            Assert.Equal((C(55, 55, 55), C(200, 200, 200)), (Px(dst, 2, 2), Px(dst, 3, 3)));
            // Clearing sets pixels to 255 only in (0..1, 0..1), so (2,2) stays inverted.
            Ok(RecAPI.kRecClearImgArea(Sid(), dst, R(0, 0, 2, 2)));
            Assert.Equal((C(255, 255, 255), C(55, 55, 55)), (Px(dst, 1, 1), Px(dst, 2, 2)));
            // REC_RGB puts red low and Px reads B,G,R low to high, so red 10, green 20, blue 30
            // reads as C(30, 20, 10).
            Ok(RecAPI.kRecFillImgArea(Sid(), dst, r, RecAPI.REC_RGB(10, 20, 30), FILLAREA_FLAGS.FILLAREA_NONE));
            Assert.Equal((C(30, 20, 10), C(255, 255, 255)), (Px(dst, 1, 1), Px(dst, 0, 0)));

            // src's pixel (0,0) is red in B,G,R, and the others are {x, y, 7}.
            IntPtr src = Load(2, 2, 24, (x, y) => x == 0 && y == 0 ? new byte[] { 0, 0, 255 } : new byte[] { (byte)x, (byte)y, 7 });
            // The whole 2x2 src lands on R(2,2,4,4). Pixel (1,2) lies outside, so it keeps the
            // fill.
            Ok(RecAPI.kRecCopyImgArea(Sid(), dst, R(2, 2, 4, 4), src));
            Assert.Equal((C(0, 0, 255), C(1, 1, 7), C(30, 20, 10)), (Px(dst, 2, 2), Px(dst, 3, 3), Px(dst, 1, 2)));
            // Where src equals the given red, dst (0,0) stays white. Other pixels, such as src
            // (1,0) {1, 0, 7}, are written.
            Ok(RecAPI.kRecMergeImgArea(Sid(), dst, R(0, 0, 2, 2), src, RecAPI.REC_RGB(255, 0, 0)));
            Assert.Equal((C(255, 255, 255), C(1, 0, 7)), (Px(dst, 0, 0), Px(dst, 1, 0)));
        }

        [Fact]
        public void Transforms_MakeNewPagesMoveThePixelsAndMapCoordinates()
        {
            // The 4x4 page is black at (1,1), red in column 3 and grey 250 elsewhere.
            IntPtr page = Load(4, 4, 24, (x, y) => x == 1 && y == 1 ? new byte[] { 0, 0, 0 } : x == 3 ? new byte[] { 0, 0, 250 } : new byte[] { 250, 250, 250 });
            // The top-left 2x2 area becomes a new 4x4 page at 1 bit per pixel.
            Ok(RecAPI.kRecTransformImg(Sid(), page, CUR, R(0, 0, 2, 2), new SIZE(4, 4), 1, out IntPtr bw));
            Ok(RecAPI.kRecGetImgInfo(Sid(), bw, CUR, out IMG_INFO info));
            Assert.Equal((4, 4, 1), (info.Size.cx, info.Size.cy, (int)info.BitsPerPixel));
            Ok(RecAPI.kRecGetImgArea(Sid(), bw, CUR, out info, out byte[] bits));
            // The first byte of each row holds the leftmost pixels, most significant bit first.
            // 0x30 sets pixels 2 and 3 in rows 2 and 3, the stretched black pixel, so set bits
            // mark black.
            Assert.Equal(new byte[] { 0, 0, 0x30, 0x30 }, Enumerable.Range(0, 4).Select(y => bits[y * (int)info.BytesPerLine]));

            // Palette entries are three bytes in R,G,B order: entry 0 is grey 250, entry 1 is the
            // red of column 3, entry 2 is black. Pixel (3,0) holds index 1.
            Ok(RecAPI.kRecTransformImgPalette(Sid(), page, CUR, out IntPtr pal));
            Ok(RecAPI.kRecGetImgPalette(Sid(), pal, CUR, out byte[] colours));
            Assert.Equal(new byte[] { 250, 250, 250, 250, 0, 0, 0, 0, 0 }, colours.Take(9));
            Assert.Equal(1, Px(pal, 3, 0));
            // This is a full palette of 256 entries and 768 bytes, each entry three equal bytes
            // counting down from 255.
            byte[] mine = Enumerable.Range(0, 768).Select(i => (byte)(255 - i / 3)).ToArray();
            Ok(RecAPI.kRecSetImgPalette(pal, mine));
            Ok(RecAPI.kRecGetImgPalette(Sid(), pal, CUR, out colours));
            Assert.Equal(mine, colours);
            // Setting a palette on a 24-bit page is refused.
            Assert.Equal(RECERR.IMG_BITSPERPIXEL_ERR, RecAPI.kRecSetImgPalette(page, mine));

            // Moved by (2, 1), then doubled about the origin.
            Ok(RecAPI.kRecTransformImgByMatrix(Sid(), page, new SIZE(5, 5), new double[] { 1, 0, 2, 0, 1, 1, 0, 0 }));
            // The black pixel moves from (1,1) to (3,2), and (2,1) now shows grey.
            Assert.Equal((C(0, 0, 0), C(250, 250, 250)), (Px(page, 3, 2), Px(page, 2, 1)));
            // These pairs map (5,0) to (10,0) and (0,5) to (0,10), a scaling by 2, which moves the
            // black pixel from (3,2) to (6,4).
            POINT[] o = { P(0, 0), P(5, 0), P(0, 5) };
            POINT[] t = { P(0, 0), P(10, 0), P(0, 10) };
            Ok(RecAPI.kRecTransformImgByPoints(Sid(), page, new SIZE(10, 10), o, t));
            Assert.Equal(0, Px(page, 6, 4));
            POINT[] pts = { P(1, 1) };
            // Point (1,1) maps to (6,4), shifted to (3,2) and then doubled. The second call,
            // between II_ORIGINAL and II_BW, brings it back to (1,1).
            Ok(RecAPI.kRecTransformCoordinates(page, CUR, IMAGEINDEX.II_ORIGINAL, pts));
            Assert.Equal((6, 4), (pts[0].x, pts[0].y));
            Ok(RecAPI.kRecTransformCoordinates(page, IMAGEINDEX.II_ORIGINAL, IMAGEINDEX.II_BW, pts));
            Assert.Equal((1, 1), (pts[0].x, pts[0].y));

            // Three collinear points cannot fix an affine mapping, so they are rejected with
            // API_PARAMETER_ERR.
            POINT[] line = { P(0, 0), P(1, 1), P(2, 2) };
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecTransformImgByPoints(Sid(), page, line, line));
        }

#pragma warning disable CS0618 // kRecStartReadImg is obsolete for callers, still tested here.
        [Fact]
        public void DirectAccess_GivesThePagesBufferAndSizes()
        {
            // No BytesPerLine is given. The engine reports 8, the 5 bytes padded to a DWORD.
            IMG_INFO desc = new IMG_INFO { Size = new SIZE(5, 3), DPI = new SIZE(200, 200), BitsPerPixel = 8 };
            Ok(RecAPI.kRecStartWriteImgEx(Sid(), desc, (START_CONV)0, out IntPtr page));
            Ok(RecAPI.kRecLockBitmap(page, CUR, true, out IMG_INFO info, out IntPtr bits));
            Assert.Equal((5, 3, 8u), (info.Size.cx, info.Size.cy, info.BytesPerLine));
            // Offset 8 + 2 is row 1, column 2. Px sees the write, so the lock exposes the page's
            // own pixels, and the unwritten pixel reads 255.
            Marshal.WriteByte(bits, 8 + 2, 17);
            Assert.Equal((C(17), C(255)), (Px(page, 2, 1), Px(page, 1, 2)));

            // The count returned is bytes per line for the area. Five unrotated grey pixels pad to
            // 8, while ROT_RIGHT makes the 5x2 area 2 wide, padded to 4.
            Ok(RecAPI.kRecStartReadImg(Sid(), page, CUR, R(0, 0, 5, 2), IMG_ROTATE.ROT_NO, out ushort n));
            Assert.Equal(8, n);
            Ok(RecAPI.kRecStartReadImg(Sid(), page, CUR, R(0, 0, 5, 2), IMG_ROTATE.ROT_RIGHT, out n));
            Assert.Equal(4, n);
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecLockBitmap(page, IMAGEINDEX.II_ORIGINAL, true, out info, out bits));
        }
#pragma warning restore CS0618

        [Fact]
        public void Files_SaveBmpAndTiffPagesAndTellTheirInfo()
        {
            // Each run gets a unique temp folder, which is deleted at the end.
            string dir = Path.Combine(Path.GetTempPath(), "img-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string bmpFile = Path.Combine(dir, "a.bmp"), tifFile = Path.Combine(dir, "a.tif");
            IntPtr page = Load(4, 3, 24, Rgb), grey = Grey(7, 5, (x, y) => x * 30);

            // Decoding pixel (3,2) gives R 6, G 100, B 30, which is Rgb(3, 2) {30, 100, 6} read as
            // B,G,R.
            Ok(RecAPI.kRecSaveImgAreaF(Sid(), bmpFile, IMF_FORMAT.BMP_UNCOMPRESSED, page, CUR, false));
            using (SKBitmap decoded = SKBitmap.Decode(bmpFile))
                Assert.Equal(new SKColor(6, 100, 30), decoded.GetPixel(3, 2));
            // Passing true for the last argument is refused for the single-page BMP format with
            // IMF_FORMAT_ERR.
            Assert.Equal(RECERR.IMF_FORMAT_ERR, RecAPI.kRecSaveImgAreaF(Sid(), bmpFile, IMF_FORMAT.BMP_UNCOMPRESSED, page, CUR, true));
            Ok(RecAPI.kRecOpenImgFile(bmpFile, out IntPtr file, false));
            Ok(RecAPI.kRecGetImgFilePageInfo(Sid(), file, 0, out IMG_INFO info, out IMF_FORMAT format));
            Assert.Equal((4, 3, 24, 300, 200, IMF_FORMAT.BMP_UNCOMPRESSED), (info.Size.cx, info.Size.cy, (int)info.BitsPerPixel, info.DPI.cx, info.DPI.cy, format));
            // The BMP holds one page, so index 1 gives API_INDEX_ERR. A handle opened with false
            // does not accept a save.
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPI.kRecGetImgFilePageInfo(Sid(), file, 1, out info, out format));
            Assert.Equal(RECERR.IMF_FILE_ERR, RecAPI.kRecSaveImgArea(Sid(), file, IMF_FORMAT.TIFF_UNCOMPRESSED, page, CUR, false));
            Ok(RecAPI.kRecCloseImgFile(file));

            Ok(RecAPI.kRecOpenImgFile(tifFile, out file, true));
            // Page 0 is the 2x2 area at 24 bits. Page 1, added with true, is the grey page's II_BW
            // image at 1 bit and DPI 300.
            Ok(RecAPI.kRecSaveImgArea(Sid(), file, IMF_FORMAT.TIFF_UNCOMPRESSED, page, CUR, R(1, 1, 3, 3), false));
            Ok(RecAPI.kRecSaveImgArea(Sid(), file, IMF_FORMAT.TIFF_UNCOMPRESSED, grey, IMAGEINDEX.II_BW, true));
            Ok(RecAPI.kRecGetImgFilePageInfo(Sid(), file, 0, out info, out format));
            Assert.Equal((2, 2, 24, IMF_FORMAT.TIFF_UNCOMPRESSED), (info.Size.cx, info.Size.cy, (int)info.BitsPerPixel, format));
            Ok(RecAPI.kRecGetImgFilePageInfo(Sid(), file, 1, out info, out format));
            Assert.Equal((7, 5, 1, 300), (info.Size.cx, info.Size.cy, (int)info.BitsPerPixel, info.DPI.cx));
            Ok(RecAPI.kRecCloseImgFile(file));
            // Adding a TIFF page to the existing BMP file is refused with IMF_FORMAT_ERR.
            Assert.Equal(RECERR.IMF_FORMAT_ERR, RecAPI.kRecSaveImgAreaF(Sid(), bmpFile, IMF_FORMAT.TIFF_UNCOMPRESSED, page, CUR, true));

            Assert.False(Settings.IsMultipageFileFormat(IMF_FORMAT.BMP_UNCOMPRESSED));
            Assert.True(Settings.IsMultipageFileFormat(IMF_FORMAT.TIFF_UNCOMPRESSED));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void LineRemoval_WhitensLinesAndReportsThemAndTheirFrame()
        {
            // A box (10,10)-(50,40) and a two-row line at y 60-61 from x 5 to 70.
            IntPtr page = Grey(80, 80, (x, y) => ((y == 10 || y == 40) && x >= 10 && x <= 50) || ((x == 10 || x == 50) && y >= 10 && y <= 40)
                || ((y == 60 || y == 61) && x >= 5 && x <= 70) ? 0 : 255);
            // The final all-255 check shows that every black pixel is whitened, while lines and
            // frames are still reported afterwards.
            Ok(RecAPI.kRecLineRemoval(Sid(), page));
            // Index 2 is the two-row line, reported as one line of width 2 along y 60. Index 3 is
            // the box's left side. Index 5 gives API_INDEX_ERR.
            Ok(RecAPI.kRecGetLineInfo(page, CUR, out RLINE l, 2));
            Assert.Equal((5, 60, 70, 60, 2), (l.ptStart.x, l.ptStart.y, l.ptEnd.x, l.ptEnd.y, l.width));
            Ok(RecAPI.kRecGetLineInfo(page, CUR, out l, 3));
            Assert.Equal((10, 10, 10, 40, 1), (l.ptStart.x, l.ptStart.y, l.ptEnd.x, l.ptEnd.y, l.width));
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPI.kRecGetLineInfo(page, CUR, out l, 5));
            // The box is one frame whose right and bottom are one past its last black pixel. Index
            // 1 finds no second frame.
            Ok(RecAPI.kRecGetFrameInfo(page, CUR, out CELL_INFO f, 0));
            Assert.Equal((10, 10, 51, 41, 15u, 1), (f.rectBBox.left, f.rectBBox.top, f.rectBBox.right, f.rectBBox.bottom, f.visible, f.lineWidth));
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPI.kRecGetFrameInfo(page, CUR, out f, 1));
            Ok(RecAPI.kRecGetImgArea(Sid(), page, CUR, out IMG_INFO info, out byte[] buf));
            Assert.All(buf, b => Assert.Equal(255, b));
        }

        [Fact]
        public void Despeckle_AndPunchHoles_WhitenOnlyTheirBlobs()
        {
            // Discs of radius 5 at (15,15) and (45,45), a filled square at (40..49, 5..14), a speck at (30,30).
            Func<int, int, int, int, bool> disc = (x, y, cx, cy) => (x - cx) * (x - cx) + (y - cy) * (y - cy) <= 25;
            IntPtr page = Grey(60, 60, (x, y) => disc(x, y, 15, 15) || disc(x, y, 45, 45) || (x >= 40 && x < 50 && y >= 5 && y < 15) || (x == 30 && y == 30) ? 0 : 255);
            // Despeckling with 10 removes the one-pixel speck at (30,30) but keeps the 10x10
            // square.
            Ok(RecAPI.kRecForceDespeckleImg(Sid(), page, (DESPECKLE_METHOD)0, 10));
            Assert.Equal((C(255), C(0)), (Px(page, 30, 30), Px(page, 44, 9)));

            // Limits 5 and 20 find both discs as boxes of centre ±5 with exclusive right and
            // bottom, but not the square. With a minimum of 12 nothing is found, and holes is
            // null, not empty.
            Ok(RecAPI.kRecDetectPunchHoles(Sid(), page, out RECT[] holes, 5, 20));
            Assert.Equal(new[] { (10, 10, 21, 21), (40, 40, 51, 51) }, holes.Select(h => (h.left, h.top, h.right, h.bottom)));
            Ok(RecAPI.kRecDetectPunchHoles(Sid(), page, out holes, 12, 20));
            Assert.Null(holes);
            // Restricting the search to R(0,0,30,30) finds only the disc at (15,15).
            // Detect-and-remove whitens it and leaves the other.
            RECT[] rois = { R(0, 0, 30, 30) };
            Ok(RecAPI.kRecDetectPunchHoles(Sid(), page, rois, out holes, 5, 20));
            Assert.Single(holes);
            Ok(RecAPI.kRecDetectAndRemovePunchHoles(Sid(), page, rois, out holes, 5, 20));
            Assert.Equal((C(255), C(0)), (Px(page, 15, 15), Px(page, 45, 45)));
            // Removal by a given rectangle whitens that disc without a detection step, and the
            // square still stays.
            Ok(RecAPI.kRecRemovePunchHoles(Sid(), page, new[] { R(40, 40, 51, 51) }));
            Assert.Equal((C(255), C(0)), (Px(page, 45, 45), Px(page, 44, 9)));
            // The square is still not taken for a hole, so holes is null again.
            Ok(RecAPI.kRecDetectAndRemovePunchHoles(Sid(), page, out holes, 1, 100));
            Assert.Null(holes);
        }

        [Fact]
        public void RedEyeBookFillingMethodMorFaxAndThumbnail_FollowTheirInputs()
        {
            // A 4x4 red block lies inside the search rectangle and a single red pixel outside it.
            IntPtr page = Load(20, 20, 24, (x, y) => (x >= 5 && x < 9 && y >= 5 && y < 9) || (x == 15 && y == 15) ? new byte[] { 40, 30, 200 } : new byte[] { 255, 255, 255 });
            Ok(RecAPI.kRecRemoveRedEye(page, R(0, 0, 10, 10)));
            // Inside the rectangle, red drops from 200 to 35 while blue and green stay. The pixel
            // at (15,15) is outside and unchanged.
            Assert.Equal((C(40, 30, 35), C(40, 30, 200)), (Px(page, 6, 6), Px(page, 15, 15)));

            // Grey columns at x 13 and 16 and a black column at x 2. The cut is found as a
            // vertical line at x 13 across rows 0 to 19.
            IntPtr book = Grey(30, 20, (x, y) => x == 13 ? 40 : x == 16 ? 50 : x == 2 ? 0 : 255);
            Ok(RecAPI.kRecDetectBook(Sid(), book, out CUT_INFO cut));
            Assert.Equal((13, 0, 13, 19), (cut.ptTop.x, cut.ptTop.y, cut.ptBottom.x, cut.ptBottom.y));

            // The detected filling method is read back from this collection's setting through the
            // handle. Isolated dots give FM_DRAFTDOT, and solid lines give FM_OMNIFONT.
            Ok(RecAPI.kRecSettingGetHandle("Kernel.OcrMgr.DefaultFillingMethod", out IntPtr fmSetting));
            Ok(RecAPI.kRecDetectFillingMethod(Sid(), Grey(40, 20, (x, y) => x % 3 == 0 && y % 3 == 0 ? 0 : 255)));
            Ok(RecAPI.kRecSettingGetInt(Sid(), fmSetting, out int fm));
            Assert.Equal(FILLINGMETHOD.FM_DRAFTDOT, (FILLINGMETHOD)fm);
            Ok(RecAPI.kRecDetectFillingMethod(Sid(), Grey(40, 20, (x, y) => y == 5 || x == 7 ? 0 : 255)));
            Ok(RecAPI.kRecSettingGetInt(Sid(), fmSetting, out fm));
            Assert.Equal(FILLINGMETHOD.FM_OMNIFONT, (FILLINGMETHOD)fm);

            Ok(RecAPI.kRecSetMorFaxed(Sid(), true));
            Ok(RecAPI.kRecGetMorFaxed(Sid(), out bool mor));
            Assert.True(mor);

            // A thumbnail width of 33 at 24 bits per pixel gives 33*3 = 99 bytes, padded to 100.
            Ok(RecAPI.kRecSettingGetHandle("Kernel.Img.Thumbnail.Size.X", out IntPtr thumbX));
            Ok(RecAPI.kRecSettingSetInt(Sid(), thumbX, 33));
            Ok(RecAPI.kRecGetThumbnailImgInfo(Sid(), out IMG_INFO thumb, out uint colour));
            Assert.Equal((33, 24, 100u), (thumb.Size.cx, (int)thumb.BitsPerPixel, thumb.BytesPerLine));
        }

        [Fact]
        public void StretchModes_CombineTheSourcePixelsOfATargetPixel()
        {
            // Two pixels, 0x0F and 0xF3, are squeezed into one. DELETE keeps the first, AND gives
            // 0x03, OR gives 0xFF, and AVG gives (15 + 243) / 2 = 129 = 0x81.
            IntPtr page = Grey(2, 1, (x, y) => x == 0 ? 0x0F : 0xF3);
            var modes = new[] { (IMG_STRETCHMODE.STRETCH_DELETE, 0x0F), (IMG_STRETCHMODE.STRETCH_AND, 0x03), (IMG_STRETCHMODE.STRETCH_OR, 0xFF), (IMG_STRETCHMODE.STRETCH_AVG, 0x81) };
            foreach (var (mode, v) in modes)
            {
                Ok(RecAPI.kRecGetImgAreaEx(Sid(), page, CUR, new SIZE(1, 1), mode, IMG_LINEORDER.TOP_DOWN, IMG_RGBORDER.COLOR_BGR, false,
                    IMG_PADDING.PAD_BYTEBOUNDARY, out IMG_INFO info, out byte[] buf));
                Assert.Equal((8, 4u, (byte)v), ((int)info.BitsPerPixel, info.BytesPerLine, buf[0]));
            }
        }

        [Fact]
        public void BadInputs_GiveTheirErrorCodes()
        {
            IMG_INFO info = new IMG_INFO { Size = new SIZE(2, 2), BitsPerPixel = 16, BytesPerLine = 4 };
            // Loading at 16 bits per pixel fails with IMG_BITSPERPIXEL_ERR.
            Assert.Equal(RECERR.IMG_BITSPERPIXEL_ERR, RecAPI.kRecLoadImgM(Sid(), Marshal.AllocHGlobal(8), info, out IntPtr none));
            // A made-up page handle is rejected, and the out buffer stays null.
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecGetImgArea(Sid(), new IntPtr(8), CUR, out info, out byte[] buf));
            Assert.Null(buf);

            // Opening eight arbitrary bytes succeeds, and only reading page info reports
            // IMF_FORMAT_ERR. Once the file is deleted, opening it gives IMF_FILE_ERR.
            string junk = Path.GetTempFileName();
            File.WriteAllBytes(junk, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            Ok(RecAPI.kRecOpenImgFile(junk, out IntPtr file, false));
            Assert.Equal(RECERR.IMF_FORMAT_ERR, RecAPI.kRecGetImgFilePageInfo(Sid(), file, 0, out info, out IMF_FORMAT format));
            Ok(RecAPI.kRecCloseImgFile(file));
            File.Delete(junk);
            Assert.Equal(RECERR.IMF_FILE_ERR, RecAPI.kRecOpenImgFile(junk, out file, false));
        }
    }
}
