// image.cpp - stand-in of the recognition engine, not the engine.
// Page images: loading them from caller buffers and reading them back, area edits, transforms,
// direct access, image files and the clean-up calls. It does the real pixel work; where the
// engine would have to judge content it applies one plain rule:
// - A page keeps its images by IMAGEINDEX: II_ORIGINAL as loaded, II_CURRENT which the edits
//   change, and II_BW, made anew from the current image (1 bpp) each time it is asked for.
//   A pixel is dark when its luminance (0.299 R + 0.587 G + 0.114 B) is below 128; converting
//   to 1 bpp makes dark pixels black. Rectangles are clipped to the image (left and top
//   inclusive, right and bottom exclusive); a null rectangle is the whole image.
// - Caller buffers are read and written in the session's Kernel.Img.LineOrder, Padding and
//   RGBOrder (kRecSetImgFormat); at 32 bpp the fourth byte is alpha in every RGB order.
//   kRecGetImgAreaEx uses its own arguments: strict converts to 32 bpp for COLOR_BGRA and to
//   24 bpp for the other orders and pads as asked; otherwise the depth is kept and rows are
//   padded to 4 bytes. An 8 bpp buffer with IsPalette gets a grey palette until
//   kRecSetImgPalette. Stretching takes, per target pixel, the source pixels falling on it:
//   nearest (STRETCH_DELETE, and always for palette images), their bitwise AND or OR, or their
//   average.
// - kRecPutImgArea puts the buffer (stretched to the size when given) with its top-left corner
//   at xDst, yDst. Copy and merge stretch the source area onto the destination rectangle; a null
//   destination rectangle is the source area's size at the source area's place. Merge skips
//   source pixels of the transparent colour. Fill, merge and line colours are packed
//   Red+Green*256+Blue*65536.
// - kRecTransformImgByMatrix maps current-image points (x, y) to (a x + b y + c, d x + e y + f)
//   / (g x + h y + 1) with the first 8 coefficients; kRecTransformImgByPoints uses the affine
//   map that fits the point pairs best (least squares, at least 3 pairs). The page keeps the
//   map from its original image, which kRecTransformCoordinates applies. kRecTransformImgPalette
//   makes an 8 bpp palette image of the colours in order of first use, or of a 3-3-2 bit colour
//   cube when there are more than 256.
// - kRecStartWriteImgEx makes a page with a white image of the given description; kRecLockBitmap
//   gives the image's own pixels (for writing only the current image); kRecStartReadImg gives the
//   bytes of one line of the rotated area in the session's padding.
// - Image files: uncompressed BMP (one page; appending to it is IMF_FORMAT_ERR) and uncompressed
//   TIFF (several pages; appending adds one). kRecOpenImgFile names a file for kRecSaveImgArea
//   (only when opened for writing) and kRecGetImgFilePageInfo.
// - Saving a page to an image file saves its letters with it: those whose centre lies in the
//   saved area, moved by the area's top-left corner, as nine 32-bit numbers a letter (left, top,
//   width, height, fontSize, ndxColor, info, err, code). A TIFF page holds them in the private
//   tag 65000 (LONG) of its directory; a BMP file in a block after the pixel array: "LTRS", the
//   count of numbers, the numbers. A page read from the file for recognition (batch processing,
//   document classification, form processing) gets them as its letters; a file written
//   elsewhere, or a scan, holds none.
// - Line removal finds runs of dark pixels at least a quarter of the page's width (rows) or
//   height (columns) long; runs on neighbouring rows (columns) with ends within 2 pixels are one
//   RLINE, its width their count; all are whitened. Two horizontal and two vertical lines whose
//   ends meet within 3 pixels are a frame (CELL_INFO with all four borders visible).
// - Despeckle whitens dark 8-connected specks of at most level / 10 pixels (at least 1).
// - A punch hole is a dark 8-connected blob whose box is square within a fifth and which fills
//   0.6 to 0.9 of its box (round), its diameter (the box's longer side) within the bounds; it is
//   searched in the ROIs when given. Removing whitens its pixels; PHOLE_REMOVE alone whitens the
//   caller's hole rectangles.
// - Red eye is a pixel whose red is at least 100 and twice its green and its blue; its red
//   becomes the mean of its green and blue.
// - A book's cut is the darkest column (lowest luminance sum) of the middle third, from the top
//   to the bottom row.
// - Filling method: when more than half of the page's dark blobs are specks of at most 4 pixels
//   the print is dot-matrix (FM_DRAFTDOT), else machine print (FM_OMNIFONT); the result is the
//   session's Kernel.OcrMgr.DefaultFillingMethod.
// - Thumbnail info comes from the Kernel.Img.Thumbnail settings; the MOR fax flag is kept per
//   session.
#include "recapi.h"

#include <algorithm>
#include <array>
#include <cmath>
#include <set>

namespace
{
    std::mutex imgLock;
    std::map<int32_t, bool> morFax;

    struct ImgFile
    {
        std::string path;
        bool write;
    };
    std::set<ImgFile*> imgFiles;

    struct Format
    {
        int32_t lineOrder, padding, rgbOrder;
    };

    Format sessionFormat(int32_t sid)
    {
        return {stsGetInt(sid, "Kernel.Img.LineOrder", IMG_LINEORDER::TOP_DOWN),
                stsGetInt(sid, "Kernel.Img.Padding", IMG_PADDING::PAD_DWORDBOUNDARY),
                stsGetInt(sid, "Kernel.Img.RGBOrder", IMG_RGBORDER::COLOR_BGR)};
    }

    bool goodBpp(int32_t bpp)
    {
        return bpp == 1 || bpp == 8 || bpp == 24 || bpp == 32;
    }

    // ---- pixels ----

    // A pixel as stored: the bit, the grey or palette index, or B + G*256 + R*65536 (+ A*2^24).
    uint32_t getPx(const Img& im, int32_t x, int32_t y)
    {
        const uint8_t* row = im.px.data() + (size_t)y * im.stride();
        if (im.bpp == 1)
            return (row[x >> 3] >> (7 - (x & 7))) & 1;
        if (im.bpp == 8)
            return row[x];
        const uint8_t* q = row + (size_t)x * (im.bpp / 8);
        return q[0] | q[1] << 8 | q[2] << 16 | (im.bpp == 32 ? (uint32_t)q[3] << 24 : 0);
    }

    void setPx(Img& im, int32_t x, int32_t y, uint32_t v)
    {
        uint8_t* row = im.px.data() + (size_t)y * im.stride();
        if (im.bpp == 1)
        {
            uint8_t m = 0x80 >> (x & 7);
            row[x >> 3] = v ? row[x >> 3] | m : row[x >> 3] & ~m;
            return;
        }
        for (int32_t k = 0, n = im.bpp / 8; k < n; ++k)
            row[(size_t)x * n + k] = (uint8_t)(v >> (8 * k));
    }

    // The colour of a stored pixel as 0xAARRGGBB.
    uint32_t toArgb(const Img& im, uint32_t v)
    {
        if (im.bpp == 1)
            return v ? 0xFF000000u : 0xFFFFFFFFu;
        if (im.bpp == 8)
            return 0xFF000000u | (im.pal.empty() ? v * 0x010101u : v < im.pal.size() ? im.pal[v] : 0);
        return im.bpp == 24 ? 0xFF000000u | v : v;
    }

    int32_t lum(uint32_t c)
    {
        return (int32_t)((((c >> 16) & 0xFF) * 299 + ((c >> 8) & 0xFF) * 587 + (c & 0xFF) * 114) / 1000);
    }

    uint32_t nearest(const std::vector<uint32_t>& pal, uint32_t c)
    {
        uint32_t best = 0;
        int64_t bestD = -1;
        for (size_t i = 0; i < pal.size(); ++i)
        {
            int64_t d = 0;
            for (int32_t s = 0; s < 24; s += 8)
            {
                int64_t e = (int64_t)((pal[i] >> s) & 0xFF) - ((c >> s) & 0xFF);
                d += e * e;
            }
            if (bestD < 0 || d < bestD)
                bestD = d, best = (uint32_t)i;
        }
        return best;
    }

    // The stored pixel of a colour 0xAARRGGBB.
    uint32_t fromArgb(const Img& im, uint32_t c)
    {
        if (im.bpp == 1)
            return lum(c) < 128;
        if (im.bpp == 8)
            return im.pal.empty() ? (uint32_t)lum(c) : nearest(im.pal, c);
        return im.bpp == 24 ? c & 0xFFFFFF : c;
    }

    uint32_t argbAt(const Img& im, int32_t x, int32_t y)
    {
        return toArgb(im, getPx(im, x, y));
    }

    bool dark(const Img& im, int32_t x, int32_t y)
    {
        return lum(argbAt(im, x, y)) < 128;
    }

    // 0xRRGGBB <-> Red+Green*256+Blue*65536 (the same swap both ways).
    uint32_t swapRB(uint32_t c)
    {
        return (c & 0xFF00FF00u) | ((c >> 16) & 0xFF) | (c & 0xFF) << 16;
    }

    std::vector<uint32_t> greyPalette()
    {
        std::vector<uint32_t> pal(256);
        for (uint32_t i = 0; i < 256; ++i)
            pal[i] = i * 0x010101u;
        return pal;
    }

    Img convert(const Img& src, int32_t bpp)
    {
        if (bpp == src.bpp)
            return src;
        Img d = blankImg(src.w, src.h, bpp, src.dpix, src.dpiy);
        for (int32_t y = 0; y < src.h; ++y)
            for (int32_t x = 0; x < src.w; ++x)
                setPx(d, x, y, fromArgb(d, argbAt(src, x, y)));
        return d;
    }

    // Puts s onto d with its top-left corner at x0, y0, clipped; pixels of the colour
    // transparent (0xRRGGBB) are skipped when it is given.
    void paste(Img& d, const Img& s, int32_t x0, int32_t y0, const uint32_t* transparent = nullptr)
    {
        bool same = d.bpp == s.bpp && d.pal == s.pal;
        for (int32_t y = std::max(0, -y0); y < s.h && y0 + y < d.h; ++y)
            for (int32_t x = std::max(0, -x0); x < s.w && x0 + x < d.w; ++x)
            {
                uint32_t v = getPx(s, x, y), c = toArgb(s, v);
                if (transparent && (c & 0xFFFFFF) == *transparent)
                    continue;
                setPx(d, x0 + x, y0 + y, same ? v : fromArgb(d, c));
            }
    }

    // ---- areas ----

    bool clipArea(const Img& im, const RECT* r, RECT& out)
    {
        out = r ? *r : RECT {0, 0, im.w, im.h};
        out.left = std::max(out.left, 0);
        out.top = std::max(out.top, 0);
        out.right = std::min(out.right, im.w);
        out.bottom = std::min(out.bottom, im.h);
        return out.left < out.right && out.top < out.bottom;
    }

    // The area r of src stretched to dw x dh.
    Img stretch(const Img& src, const RECT& r, int32_t dw, int32_t dh, int32_t mode)
    {
        int32_t sw = r.right - r.left, sh = r.bottom - r.top;
        Img d = blankImg(dw, dh, src.bpp, (int32_t)((int64_t)src.dpix * dw / sw), (int32_t)((int64_t)src.dpiy * dh / sh));
        d.pal = src.pal;
        if (!src.pal.empty())
            mode = IMG_STRETCHMODE::STRETCH_DELETE;
        int32_t nch = src.bpp == 1 ? 1 : src.bpp / 8;
        for (int32_t ty = 0; ty < dh; ++ty)
        {
            int32_t y0 = r.top + (int32_t)((int64_t)ty * sh / dh);
            int32_t y1 = std::max(y0 + 1, r.top + (int32_t)((int64_t)(ty + 1) * sh / dh));
            for (int32_t tx = 0; tx < dw; ++tx)
            {
                int32_t x0 = r.left + (int32_t)((int64_t)tx * sw / dw);
                int32_t x1 = std::max(x0 + 1, r.left + (int32_t)((int64_t)(tx + 1) * sw / dw));
                if (mode == IMG_STRETCHMODE::STRETCH_DELETE)
                {
                    setPx(d, tx, ty, getPx(src, x0, y0));
                    continue;
                }
                uint32_t out = 0;
                for (int32_t k = 0; k < nch; ++k)
                {
                    uint32_t acc = mode == IMG_STRETCHMODE::STRETCH_AND ? 0xFF : 0, n = 0;
                    for (int32_t y = y0; y < y1; ++y)
                        for (int32_t x = x0; x < x1; ++x, ++n)
                        {
                            uint32_t c = (getPx(src, x, y) >> (8 * k)) & 0xFF;
                            acc = mode == IMG_STRETCHMODE::STRETCH_AND ? acc & c : mode == IMG_STRETCHMODE::STRETCH_OR ? acc | c : acc + c;
                        }
                    if (mode == IMG_STRETCHMODE::STRETCH_AVG)
                        acc = (acc + n / 2) / n;
                    out |= acc << (8 * k);
                }
                setPx(d, tx, ty, out);
            }
        }
        return d;
    }

    Img rotate(const Img& s, int32_t rot)
    {
        bool turn = rot == IMG_ROTATE::ROT_RIGHT || rot == IMG_ROTATE::ROT_LEFT;
        Img d = turn ? blankImg(s.h, s.w, s.bpp, s.dpiy, s.dpix) : blankImg(s.w, s.h, s.bpp, s.dpix, s.dpiy);
        d.pal = s.pal;
        for (int32_t y = 0; y < d.h; ++y)
            for (int32_t x = 0; x < d.w; ++x)
            {
                int32_t sx = x, sy = y;
                switch (rot)
                {
                case IMG_ROTATE::ROT_RIGHT: sx = y, sy = s.h - 1 - x; break;
                case IMG_ROTATE::ROT_DOWN: sx = s.w - 1 - x, sy = s.h - 1 - y; break;
                case IMG_ROTATE::ROT_LEFT: sx = s.w - 1 - y, sy = x; break;
                case IMG_ROTATE::ROT_MIRROR: sx = s.w - 1 - x; break;
                case IMG_ROTATE::ROT_FLIP: sy = s.h - 1 - y; break;
                }
                setPx(d, x, y, getPx(s, sx, sy));
            }
        return d;
    }

    // ---- caller buffers ----

    int32_t rowBytes(int32_t w, int32_t bpp, int32_t padding)
    {
        int32_t n = (w * bpp + 7) / 8;
        int32_t a = padding == IMG_PADDING::PAD_WORDBOUNDARY ? 2 : padding == IMG_PADDING::PAD_DWORDBOUNDARY ? 4 : 1;
        return (n + a - 1) / a * a;
    }

    void fillInfo(const Img& im, int32_t bpl, IMG_INFO* info)
    {
        if (info)
            *info = IMG_INFO {{im.w, im.h}, {im.dpix, im.dpiy}, (uint16_t)im.bpp, (uint32_t)bpl, !im.pal.empty(), nullptr};
    }

    // Hands im to the caller in layout f: a buffer for kRecFree, described in info.
    void* pack(const Img& im, const Format& f, IMG_INFO* info)
    {
        int32_t bpl = rowBytes(im.w, im.bpp, f.padding), n = (im.w * im.bpp + 7) / 8;
        uint8_t* buf = (uint8_t*)recAlloc((size_t)bpl * im.h);
        for (int32_t y = 0; y < im.h; ++y)
        {
            uint8_t* d = buf + (size_t)(f.lineOrder == IMG_LINEORDER::BOTTOM_UP ? im.h - 1 - y : y) * bpl;
            memcpy(d, im.px.data() + (size_t)y * im.stride(), n);
            if (f.rgbOrder == IMG_RGBORDER::COLOR_RGB && im.bpp >= 24)
                for (int32_t x = 0; x < im.w; ++x)
                    std::swap(d[x * (im.bpp / 8)], d[x * (im.bpp / 8) + 2]);
        }
        fillInfo(im, bpl, info);
        return buf;
    }

    // Reads a caller's buffer in layout f.
    RECERR_T unpack(const uint8_t* buf, const IMG_INFO& info, const Format& f, Img& im)
    {
        int32_t bpp = info.BitsPerPixel, w = info.Size.cx, h = info.Size.cy;
        if (!goodBpp(bpp))
            return setErr(RECERR::IMG_BITSPERPIXEL_ERR, "bits per pixel must be 1, 8, 24 or 32");
        int32_t n = (w * bpp + 7) / 8, bpl = info.BytesPerLine ? (int32_t)info.BytesPerLine : rowBytes(w, bpp, f.padding);
        if (!buf || w <= 0 || h <= 0 || bpl < n)
            return setErr(RECERR::API_PARAMETER_ERR, "bad image buffer or description");
        im = blankImg(w, h, bpp, info.DPI.cx, info.DPI.cy);
        for (int32_t y = 0; y < h; ++y)
        {
            uint8_t* d = im.px.data() + (size_t)y * im.stride();
            memcpy(d, buf + (size_t)(f.lineOrder == IMG_LINEORDER::BOTTOM_UP ? h - 1 - y : y) * bpl, n);
            if (f.rgbOrder == IMG_RGBORDER::COLOR_RGB && bpp >= 24)
                for (int32_t x = 0; x < w; ++x)
                    std::swap(d[x * (bpp / 8)], d[x * (bpp / 8) + 2]);
        }
        if (bpp == 8 && info.IsPalette)
            im.pal = greyPalette();
        return ok();
    }

    // ---- pages ----

    // The image ii of page h; null, with the error set, for a bad handle or index or no image.
    Img* pageImg(void* h, int32_t ii)
    {
        if (!isPage(h))
            return setErr(RECERR::API_PARAMETER_ERR, "not a page"), nullptr;
        if (ii < IMAGEINDEX::II_ORIGINAL || ii > IMAGEINDEX::II_BW)
            return setErr(RECERR::API_PARAMETER_ERR, "bad image index"), nullptr;
        Page* p = (Page*)h;
        if (ii == IMAGEINDEX::II_BW && p->img[IMAGEINDEX::II_CURRENT].w > 0)
            p->img[ii] = convert(p->img[IMAGEINDEX::II_CURRENT], 1);
        if (p->img[ii].w <= 0)
            return setErr(RECERR::API_PARAMETER_ERR, "the page has no such image"), nullptr;
        return &p->img[ii];
    }

    Page* loadedPage(const Img& im)
    {
        Page* p = newPage();
        p->img[IMAGEINDEX::II_ORIGINAL] = p->img[IMAGEINDEX::II_CURRENT] = im;
        return p;
    }

    // The area of image ii of page h, stretched to size when given.
    RECERR_T getArea(int32_t sid, void* h, int32_t ii, const RECT* rect, const SIZE* size, int32_t mode, Img& out)
    {
        Img* im = pageImg(h, ii);
        RECT r;
        if (!im)
            return RECERR::API_PARAMETER_ERR;
        if (!clipArea(*im, rect, r) || (size && (size->cx <= 0 || size->cy <= 0)))
            return setErr(RECERR::API_PARAMETER_ERR, "empty area");
        out = stretch(*im, r, size ? size->cx : r.right - r.left, size ? size->cy : r.bottom - r.top, mode);
        return ok();
    }

    // Sets each pixel of the current image's area to f of its colour; the error for a bad page
    // or an empty area.
    template <class F> RECERR_T eachPixel(void* h, const RECT* rect, F f)
    {
        Img* im = pageImg(h, IMAGEINDEX::II_CURRENT);
        RECT r;
        if (!im)
            return RECERR::API_PARAMETER_ERR;
        if (!clipArea(*im, rect, r))
            return setErr(RECERR::API_PARAMETER_ERR, "empty area");
        for (int32_t y = r.top; y < r.bottom; ++y)
            for (int32_t x = r.left; x < r.right; ++x)
                setPx(*im, x, y, fromArgb(*im, f(argbAt(*im, x, y))));
        return ok();
    }

    // ---- 3x3 maps ----

    void mul(const double* a, const double* b, double* out)
    {
        double r[9];
        for (int32_t i = 0; i < 3; ++i)
            for (int32_t j = 0; j < 3; ++j)
                r[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
        memcpy(out, r, sizeof r);
    }

    bool invert(const double* m, double* out)
    {
        double r[9] = {m[4] * m[8] - m[5] * m[7], m[2] * m[7] - m[1] * m[8], m[1] * m[5] - m[2] * m[4],
                       m[5] * m[6] - m[3] * m[8], m[0] * m[8] - m[2] * m[6], m[2] * m[3] - m[0] * m[5],
                       m[3] * m[7] - m[4] * m[6], m[1] * m[6] - m[0] * m[7], m[0] * m[4] - m[1] * m[3]};
        double det = m[0] * r[0] + m[1] * r[3] + m[2] * r[6];
        if (std::fabs(det) < 1e-12)
            return false;
        for (double& v : r)
            v /= det;
        memcpy(out, r, sizeof r);
        return true;
    }

    bool apply(const double* m, double x, double y, double& ox, double& oy)
    {
        double w = m[6] * x + m[7] * y + m[8];
        if (std::fabs(w) < 1e-12)
            return false;
        ox = (m[0] * x + m[1] * y + m[2]) / w;
        oy = (m[3] * x + m[4] * y + m[5]) / w;
        return true;
    }

    POINT mapPoint(const double* m, POINT p)
    {
        double x, y;
        if (!apply(m, p.x, p.y, x, y))
            return p;
        return POINT {(int32_t)std::lround(x), (int32_t)std::lround(y)};
    }

    // Maps the current image through m (current points to new points) onto a new image of size.
    RECERR_T transformPage(void* h, const SIZE* size, const double* m)
    {
        Img* im = pageImg(h, IMAGEINDEX::II_CURRENT);
        double inv[9];
        if (!im)
            return RECERR::API_PARAMETER_ERR;
        if (!invert(m, inv) || (size && (size->cx <= 0 || size->cy <= 0)))
            return setErr(RECERR::API_PARAMETER_ERR, "the map cannot be inverted or the size is empty");
        Img d = blankImg(size ? size->cx : im->w, size ? size->cy : im->h, im->bpp, im->dpix, im->dpiy);
        d.pal = im->pal;
        for (int32_t y = 0; y < d.h; ++y)
            for (int32_t x = 0; x < d.w; ++x)
            {
                double sx, sy;
                if (!apply(inv, x, y, sx, sy))
                    continue;
                int32_t ix = (int32_t)std::lround(sx), iy = (int32_t)std::lround(sy);
                if (ix >= 0 && iy >= 0 && ix < im->w && iy < im->h)
                    setPx(d, x, y, getPx(*im, ix, iy));
            }
        *im = d;
        Page* p = (Page*)h;
        mul(m, p->xform, p->xform);
        return ok();
    }

    // ---- blobs ----

    struct Blob
    {
        RECT box;
        std::vector<std::pair<int32_t, int32_t>> px;
    };

    // The 8-connected blobs of dark pixels inside area r.
    std::vector<Blob> blobs(const Img& im, const RECT& r)
    {
        int32_t w = r.right - r.left, h = r.bottom - r.top;
        std::vector<uint8_t> seen((size_t)w * h, 0);
        std::vector<Blob> out;
        for (int32_t y0 = 0; y0 < h; ++y0)
            for (int32_t x0 = 0; x0 < w; ++x0)
            {
                if (seen[(size_t)y0 * w + x0] || !dark(im, r.left + x0, r.top + y0))
                    continue;
                Blob b {{r.left + x0, r.top + y0, r.left + x0 + 1, r.top + y0 + 1}, {}};
                std::vector<std::pair<int32_t, int32_t>> stack {{x0, y0}};
                seen[(size_t)y0 * w + x0] = 1;
                while (!stack.empty())
                {
                    auto [x, y] = stack.back();
                    stack.pop_back();
                    b.px.push_back({r.left + x, r.top + y});
                    b.box = {std::min(b.box.left, r.left + x), std::min(b.box.top, r.top + y),
                             std::max(b.box.right, r.left + x + 1), std::max(b.box.bottom, r.top + y + 1)};
                    for (int32_t dy = -1; dy <= 1; ++dy)
                        for (int32_t dx = -1; dx <= 1; ++dx)
                        {
                            int32_t nx = x + dx, ny = y + dy;
                            if (nx < 0 || ny < 0 || nx >= w || ny >= h || seen[(size_t)ny * w + nx])
                                continue;
                            seen[(size_t)ny * w + nx] = 1;
                            if (dark(im, r.left + nx, r.top + ny))
                                stack.push_back({nx, ny});
                        }
                }
                out.push_back(std::move(b));
            }
        return out;
    }

    void whiten(Img& im, const Blob& b)
    {
        for (auto [x, y] : b.px)
            setPx(im, x, y, fromArgb(im, 0xFFFFFFFFu));
    }

    // ---- line removal ----

    // A line: along a..b (inclusive), across p0..p1 (rows for horizontal lines, columns else).
    struct Line
    {
        int32_t a, b, p0, p1;
        uint32_t colour;
    };

    // The lines of runs at least minLen long; horizontal when horiz, else vertical.
    std::vector<Line> findLines(const Img& im, const RECT& r, bool horiz, int32_t minLen)
    {
        std::vector<Line> lines;
        int32_t pBegin = horiz ? r.top : r.left, pEnd = horiz ? r.bottom : r.right;
        int32_t aBegin = horiz ? r.left : r.top, aEnd = horiz ? r.right : r.bottom;
        for (int32_t p = pBegin; p < pEnd; ++p)
            for (int32_t a = aBegin; a < aEnd;)
            {
                int32_t b = a;
                while (b < aEnd && dark(im, horiz ? b : p, horiz ? p : b))
                    ++b;
                if (b - a >= minLen)
                {
                    auto open = std::find_if(lines.begin(), lines.end(), [&](const Line& l)
                        { return l.p1 == p - 1 && std::abs(l.a - a) <= 2 && std::abs(l.b - (b - 1)) <= 2; });
                    if (open != lines.end())
                        open->a = std::min(open->a, a), open->b = std::max(open->b, b - 1), open->p1 = p;
                    else
                        lines.push_back({a, b - 1, p, p, argbAt(im, horiz ? a : p, horiz ? p : a)});
                }
                a = std::max(b, a + 1);
            }
        return lines;
    }

    bool near(int32_t a, int32_t b)
    {
        return std::abs(a - b) <= 3;
    }

    RLINE toRline(const Line& l, bool horiz)
    {
        int32_t mid = (l.p0 + l.p1) / 2;
        return horiz ? RLINE {{l.a, mid}, {l.b, mid}, l.p1 - l.p0 + 1} : RLINE {{mid, l.a}, {mid, l.b}, l.p1 - l.p0 + 1};
    }

    // Frames: top and bottom horizontal lines joined at both ends by vertical lines.
    std::vector<CELL_INFO> findFrames(const std::vector<Line>& hs, const std::vector<Line>& vs)
    {
        std::vector<CELL_INFO> frames;
        for (const Line& t : hs)
            for (const Line& b : hs)
            {
                if (b.p0 <= t.p1 || !near(t.a, b.a) || !near(t.b, b.b))
                    continue;
                auto side = [&](int32_t x) {
                    return std::find_if(vs.begin(), vs.end(), [&](const Line& v)
                        { return (near(v.p0, x) || near(v.p1, x)) && near(v.a, t.p0) && near(v.b, b.p1); });
                };
                auto l = side(t.a), r = side(t.b);
                if (l == vs.end() || r == vs.end())
                    continue;
                int32_t width = std::max({t.p1 - t.p0, b.p1 - b.p0, l->p1 - l->p0, r->p1 - r->p0}) + 1;
                frames.push_back({{t.a, t.p0, t.b + 1, b.p1 + 1}, ZONETYPE::WT_FLOW, 15, width, 0, (int32_t)swapRB(t.colour & 0xFFFFFF)});
            }
        return frames;
    }

    // ---- image files ----

    void put16(std::vector<uint8_t>& d, uint32_t v)
    {
        d.push_back(v & 0xFF), d.push_back((v >> 8) & 0xFF);
    }

    void put32(std::vector<uint8_t>& d, uint32_t v)
    {
        put16(d, v & 0xFFFF), put16(d, v >> 16);
    }

    // Reads little- or big-endian numbers of a file; reading past its end marks it bad.
    struct Reader
    {
        const std::vector<uint8_t>& d;
        bool le = true, bad = false;
        uint32_t u(size_t off, int32_t n)
        {
            if (off + n > d.size())
                return bad = true, 0;
            uint32_t v = 0;
            for (int32_t i = 0; i < n; ++i)
                v |= (uint32_t)d[off + i] << (8 * (le ? i : n - 1 - i));
            return v;
        }
    };

    // The letters of an image file: nine 32-bit numbers a letter.
    constexpr uint32_t LETTERS_TAG = 65000, LETTERS_BLOCK = 'L' | 'T' << 8 | 'R' << 16 | 'S' << 24, LETTER_NUMBERS = 9;

    void putLetters(std::vector<uint8_t>& d, const std::vector<LETTER>& letters)
    {
        for (const LETTER& l : letters)
            for (uint32_t v : {(uint32_t)l.left, (uint32_t)l.top, (uint32_t)l.width, (uint32_t)l.height, (uint32_t)l.fontSize,
                               l.ndxColor, l.info, l.err, (uint32_t)l.code})
                put32(d, v);
    }

    // The letters of n numbers at offset at.
    std::vector<LETTER> readLetters(Reader& r, size_t at, uint32_t n)
    {
        std::vector<LETTER> letters;
        for (size_t i = 0; i + LETTER_NUMBERS <= n && !r.bad; i += LETTER_NUMBERS)
        {
            uint32_t v[LETTER_NUMBERS];
            for (uint32_t k = 0; k < LETTER_NUMBERS; ++k)
                v[k] = r.u(at + (i + k) * 4, 4);
            LETTER l {};
            l.left = (int32_t)v[0], l.top = (int32_t)v[1], l.width = (int32_t)v[2], l.height = (int32_t)v[3], l.fontSize = (int32_t)v[4];
            l.ndxColor = v[5], l.info = v[6], l.err = v[7], l.code = (char16_t)v[8];
            if (!r.bad)
                letters.push_back(l);
        }
        return letters;
    }

    std::vector<uint8_t> bmpBytes(const Img& im)
    {
        uint32_t nPal = im.bpp == 1 ? 2 : im.bpp == 8 ? 256 : 0, off = 54 + nPal * 4, size = (uint32_t)im.px.size();
        uint32_t nLetters = (uint32_t)im.letters.size() * LETTER_NUMBERS, block = nLetters ? 8 + nLetters * 4 : 0;
        int32_t ppmX = (int32_t)std::lround(im.dpix / 0.0254), ppmY = (int32_t)std::lround(im.dpiy / 0.0254);
        std::vector<uint8_t> d {'B', 'M'};
        for (uint32_t v : {off + size + block, 0u, off, 40u, (uint32_t)im.w, (uint32_t)im.h})
            put32(d, v);
        put16(d, 1), put16(d, im.bpp);
        for (uint32_t v : {0u, size, (uint32_t)ppmX, (uint32_t)ppmY, nPal, 0u})
            put32(d, v);
        std::vector<uint32_t> pal = im.bpp == 1 ? std::vector<uint32_t> {0xFFFFFF, 0} : im.pal.empty() ? greyPalette() : im.pal;
        for (uint32_t i = 0; i < nPal; ++i)
            put32(d, i < pal.size() ? pal[i] & 0xFFFFFF : 0);
        for (int32_t y = im.h - 1; y >= 0; --y)
            d.insert(d.end(), im.px.begin() + (size_t)y * im.stride(), im.px.begin() + (size_t)(y + 1) * im.stride());
        if (nLetters)
            put32(d, LETTERS_BLOCK), put32(d, nLetters), putLetters(d, im.letters);
        return d;
    }

    RECERR_T readBmp(const std::vector<uint8_t>& d, Img& im)
    {
        Reader r {d};
        uint32_t off = r.u(10, 4), hdr = r.u(14, 4), bpp = r.u(28, 2), comp = r.u(30, 4), nPal = r.u(46, 4);
        int32_t w = (int32_t)r.u(18, 4), h = (int32_t)r.u(22, 4);
        bool topDown = h < 0;
        h = std::abs(h);
        if (r.bad || !goodBpp(bpp) || (comp != 0 && !(comp == 3 && bpp == 32)) || w <= 0 || h == 0)
            return setErr(RECERR::IMF_FORMAT_ERR, "not an uncompressed BMP");
        im = blankImg(w, h, bpp, (int32_t)std::lround(r.u(38, 4) * 0.0254), (int32_t)std::lround(r.u(42, 4) * 0.0254));
        if (off + im.px.size() > d.size())
            return setErr(RECERR::IMF_FORMAT_ERR, "BMP file too short");
        for (int32_t y = 0; y < h; ++y)
            memcpy(im.px.data() + (size_t)y * im.stride(), d.data() + off + (size_t)(topDown ? y : h - 1 - y) * im.stride(), im.stride());
        std::vector<uint32_t> pal;
        for (uint32_t i = 0; bpp <= 8 && i < (nPal ? nPal : 1u << bpp) && i < 256; ++i)
            pal.push_back(r.u(14 + hdr + i * 4, 4) & 0xFFFFFF);
        if (bpp == 1 && pal.size() == 2 && lum(pal[0]) < lum(pal[1]))
            for (uint8_t& b : im.px)
                b = ~b;
        if (bpp == 8 && pal != greyPalette())
            pal.resize(256), im.pal = pal;
        size_t end = off + im.px.size();
        if (d.size() >= end + 8 && r.u(end, 4) == LETTERS_BLOCK)
            im.letters = readLetters(r, end + 8, r.u(end + 4, 4));
        return ok();
    }

    std::vector<uint8_t> tiffBytes(const std::vector<Img>& pages)
    {
        std::vector<uint8_t> d {'I', 'I', 42, 0, 0, 0, 0, 0};
        size_t next = 4;
        for (const Img& im : pages)
        {
            uint32_t spp = im.bpp <= 8 ? 1 : im.bpp / 8, n = (im.w * im.bpp + 7) / 8;
            uint32_t data = (uint32_t)d.size();
            for (int32_t y = 0; y < im.h; ++y)
            {
                size_t at = d.size();
                d.insert(d.end(), im.px.begin() + (size_t)y * im.stride(), im.px.begin() + (size_t)y * im.stride() + n);
                for (uint32_t x = 0; spp > 1 && x < (uint32_t)im.w; ++x)
                    std::swap(d[at + x * spp], d[at + x * spp + 2]);
            }
            if (d.size() & 1)
                d.push_back(0);
            uint32_t bps = (uint32_t)d.size();
            for (uint32_t i = 0; i < spp; ++i)
                put16(d, 8);
            uint32_t res = (uint32_t)d.size();
            put32(d, im.dpix), put32(d, 1), put32(d, im.dpiy), put32(d, 1);
            uint32_t cmap = (uint32_t)d.size();
            for (int32_t s = 16; s >= 0 && !im.pal.empty(); s -= 8)
                for (size_t i = 0; i < 256; ++i)
                    put16(d, i < im.pal.size() ? ((im.pal[i] >> s) & 0xFF) * 257 : 0);
            uint32_t letters = (uint32_t)d.size();
            putLetters(d, im.letters);
            uint32_t photo = im.bpp == 1 ? 0 : spp > 1 ? 2 : im.pal.empty() ? 1 : 3;
            std::vector<std::array<uint32_t, 4>> e {
                {256, 4, 1, (uint32_t)im.w}, {257, 4, 1, (uint32_t)im.h},
                {258, 3, spp, spp == 1 ? (uint32_t)(im.bpp == 1 ? 1 : 8) : bps}, {259, 3, 1, 1}, {262, 3, 1, photo},
                {273, 4, 1, data}, {277, 3, 1, spp}, {278, 4, 1, (uint32_t)im.h}, {279, 4, 1, n * im.h},
                {282, 5, 1, res}, {283, 5, 1, res + 8}, {296, 3, 1, 2}};
            if (photo == 3)
                e.push_back({320, 3, 768, cmap});
            if (spp == 4)
                e.push_back({338, 3, 1, 2});
            if (!im.letters.empty())
                e.push_back({LETTERS_TAG, 4, (uint32_t)im.letters.size() * LETTER_NUMBERS, letters});
            uint32_t ifd = (uint32_t)d.size();
            memcpy(d.data() + next, &ifd, 4);
            put16(d, (uint32_t)e.size());
            for (auto& x : e)
                put16(d, x[0]), put16(d, x[1]), put32(d, x[2]), put32(d, x[3]);
            next = d.size();
            put32(d, 0);
        }
        return d;
    }

    RECERR_T readTiff(const std::vector<uint8_t>& d, std::vector<Img>& pages)
    {
        Reader r {d, d[0] == 'I'};
        std::set<uint32_t> seen;
        for (uint32_t ifd = r.u(4, 4); ifd && seen.insert(ifd).second && !r.bad;)
        {
            std::map<uint32_t, std::vector<uint32_t>> tag;
            size_t lettersAt = 0;
            uint32_t n = r.u(ifd, 2), nLetters = 0;
            for (uint32_t i = 0; i < n && !r.bad; ++i)
            {
                size_t e = ifd + 2 + i * 12;
                uint32_t id = r.u(e, 2), type = r.u(e + 2, 2), count = r.u(e + 4, 4);
                uint32_t size = type == 3 ? 2 : type == 4 ? 4 : type == 5 ? 8 : 1;
                size_t at = (uint64_t)size * count <= 4 ? e + 8 : r.u(e + 8, 4);
                if (id == LETTERS_TAG && type == 4)
                    lettersAt = at, nLetters = count;
                for (uint32_t k = 0; k < count && k < 768 && !r.bad; ++k)
                    tag[id].push_back(type == 5 ? r.u(at + k * 8, 4) / std::max(1u, r.u(at + k * 8 + 4, 4)) : r.u(at + k * size, size));
            }
            ifd = r.u(ifd + 2 + n * 12, 4);
            auto one = [&](uint32_t id, uint32_t dflt) { return tag.count(id) && !tag[id].empty() ? tag[id][0] : dflt; };
            uint32_t w = one(256, 0), h = one(257, 0), spp = one(277, 1), bpp = one(258, 1) * spp, photo = one(262, 1);
            if (r.bad || one(259, 1) != 1 || one(284, 1) != 1 || !goodBpp(bpp) || w == 0 || h == 0 || (photo == 3 && tag[320].size() < 768))
                return setErr(RECERR::IMF_FORMAT_ERR, "not an uncompressed TIFF");
            std::vector<uint8_t> px;
            for (size_t s = 0; s < tag[273].size() && s < tag[279].size(); ++s)
            {
                if ((uint64_t)tag[273][s] + tag[279][s] > d.size())
                    return setErr(RECERR::IMF_FORMAT_ERR, "TIFF strip past the end");
                px.insert(px.end(), d.begin() + tag[273][s], d.begin() + tag[273][s] + tag[279][s]);
            }
            Img im = blankImg(w, h, bpp, one(282, 0), one(283, 0));
            uint32_t rb = (w * bpp + 7) / 8;
            if (px.size() < (size_t)rb * h)
                return setErr(RECERR::IMF_FORMAT_ERR, "TIFF strips too short");
            for (uint32_t y = 0; y < h; ++y)
            {
                uint8_t* row = im.px.data() + (size_t)y * im.stride();
                memcpy(row, px.data() + (size_t)y * rb, rb);
                for (uint32_t x = 0; spp > 1 && x < w; ++x)
                    std::swap(row[x * spp], row[x * spp + 2]);
                for (uint32_t x = 0; bpp <= 8 && photo == (bpp == 1 ? 1u : 0u) && x < rb; ++x)
                    row[x] = ~row[x];
            }
            for (uint32_t i = 0; photo == 3 && i < 256; ++i)
                im.pal.push_back((tag[320][i] >> 8) << 16 | (tag[320][256 + i] >> 8) << 8 | tag[320][512 + i] >> 8);
            im.letters = readLetters(r, lettersAt, nLetters);
            pages.push_back(std::move(im));
        }
        return r.bad ? setErr(RECERR::IMF_FORMAT_ERR, "TIFF file too short") : ok();
    }

    RECERR_T saveArea(int32_t sid, const std::string& path, int32_t format, void* h, int32_t ii, const RECT* rect, BOOL32 append)
    {
        Img a;
        RECT r;
        RECERR_T rc = getArea(sid, h, ii, rect, nullptr, IMG_STRETCHMODE::STRETCH_DELETE, a);
        if (rc < 0)
            return rc;
        clipArea(((Page*)h)->img[ii], rect, r);
        for (LETTER l : ((Page*)h)->letters)
        {
            int32_t x = l.left + l.width / 2, y = l.top + l.height / 2;
            if (x >= r.left && x < r.right && y >= r.top && y < r.bottom)
                l.left -= r.left, l.top -= r.top, a.letters.push_back(l);
        }
        return writeImageFile(path, a, format, append != 0);
    }
}

// ---- shared functions (recapi.h) ----

Img blankImg(int32_t w, int32_t h, int32_t bpp, int32_t dpix, int32_t dpiy)
{
    Img im;
    im.w = w, im.h = h, im.bpp = bpp, im.dpix = dpix, im.dpiy = dpiy;
    im.px.assign((size_t)im.stride() * h, bpp == 1 ? 0 : 0xFF);
    return im;
}

Img cropImg(const Img& src, const RECT& r)
{
    return stretch(src, r, r.right - r.left, r.bottom - r.top, IMG_STRETCHMODE::STRETCH_DELETE);
}

RECERR_T readImageFile(const std::string& path, std::vector<Img>& pages, int32_t* format)
{
    std::vector<uint8_t> d;
    pages.clear();
    if (!fileRead(path, d))
        return setErr(RECERR::IMF_FILE_ERR, "cannot read the image file");
    bool bmp = d.size() >= 2 && d[0] == 'B' && d[1] == 'M';
    bool tiff = d.size() >= 8 && ((d[0] == 'I' && d[1] == 'I' && d[2] == 42 && d[3] == 0) || (d[0] == 'M' && d[1] == 'M' && d[2] == 0 && d[3] == 42));
    if (format && (bmp || tiff))
        *format = bmp ? IMF_FORMAT::BMP_UNCOMPRESSED : IMF_FORMAT::TIFF_UNCOMPRESSED;
    if (bmp)
    {
        pages.resize(1);
        RECERR_T rc = readBmp(d, pages[0]);
        if (rc < 0)
            pages.clear();
        return rc;
    }
    if (!tiff)
        return setErr(RECERR::IMF_FORMAT_ERR, "neither BMP nor TIFF");
    RECERR_T rc = readTiff(d, pages);
    if (rc < 0)
        pages.clear();
    return rc;
}

RECERR_T writeImageFile(const std::string& path, const Img& img, int32_t format, bool append)
{
    std::vector<uint8_t> d;
    if (format == IMF_FORMAT::BMP_UNCOMPRESSED)
    {
        if (append)
            return setErr(RECERR::IMF_FORMAT_ERR, "a BMP file holds one page");
        d = bmpBytes(img);
    }
    else if (format == IMF_FORMAT::TIFF_UNCOMPRESSED)
    {
        std::vector<Img> pages;
        int32_t had = 0;
        if (append && fileRead(path, d) && (readImageFile(path, pages, &had) < 0 || had != IMF_FORMAT::TIFF_UNCOMPRESSED))
            return setErr(RECERR::IMF_FORMAT_ERR, "can append only to a TIFF file");
        pages.push_back(img);
        d = tiffBytes(pages);
    }
    else
        return setErr(RECERR::IMF_FORMAT_ERR, "unknown image file format");
    return fileWrite(path, d) ? ok() : setErr(RECERR::IMF_FILE_ERR, "cannot write the image file");
}

// ---- loading and reading back ----

RECAPI RECERR_T kRecLoadImgM(int32_t sid, const uint8_t* pBitmap, const IMG_INFO* pImg, void** phPage)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img im;
    if (!phPage || !pImg)
        return setErr(RECERR::API_PARAMETER_ERR, "null argument");
    *phPage = nullptr;
    RECERR_T rc = unpack(pBitmap, *pImg, sessionFormat(sid), im);
    if (rc < 0)
        return rc;
    *phPage = loadedPage(im);
    return ok();
}

RECAPI RECERR_T kRecFreeImg(void* hPage)
{
    if (!isPage(hPage))
        return setErr(RECERR::API_PARAMETER_ERR, "not a page");
    deletePage((Page*)hPage);
    return ok();
}

RECAPI RECERR_T kRecGetImgInfo(int32_t sid, void* hPage, int32_t iiImg, IMG_INFO* pImg)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img* im = pageImg(hPage, iiImg);
    if (!im)
        return RECERR::API_PARAMETER_ERR;
    fillInfo(*im, im->stride(), pImg);
    return ok();
}

RECAPI RECERR_T kRecGetImgArea(int32_t sid, void* hPageIn, int32_t iiImg, const RECT* pSrcRect, const SIZE* pDstSize, IMG_INFO* pImg, void** ppBitmap)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img a;
    *ppBitmap = nullptr;
    RECERR_T rc = getArea(sid, hPageIn, iiImg, pSrcRect, pDstSize, stsGetInt(sid, "Kernel.Img.StretchMode", IMG_STRETCHMODE::STRETCH_DELETE), a);
    if (rc < 0)
        return rc;
    *ppBitmap = pack(a, sessionFormat(sid), pImg);
    return ok();
}

RECAPI RECERR_T kRecGetImgAreaEx(int32_t sid, void* hPageIn, int32_t iiImg, const RECT* pSrcRect, const SIZE* pDstSize, int32_t StretchMode,
                                 int32_t LineOrder, int32_t RGBOrder, BOOL32 strict, int32_t Padding, IMG_INFO* Img_, void** pBitmap)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img a;
    *pBitmap = nullptr;
    RECERR_T rc = getArea(sid, hPageIn, iiImg, pSrcRect, pDstSize, StretchMode, a);
    if (rc < 0)
        return rc;
    if (strict)
        a = convert(a, RGBOrder == IMG_RGBORDER::COLOR_BGRA ? 32 : 24);
    *pBitmap = pack(a, {LineOrder, strict ? Padding : IMG_PADDING::PAD_DWORDBOUNDARY, RGBOrder}, Img_);
    return ok();
}

RECAPI RECERR_T kRecPutImgArea(int32_t sid, const IMG_INFO* pImg, const uint8_t* pBitmap, void* hPage, int32_t xDst, int32_t yDst, const SIZE* pDstSize)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img* cur = pageImg(hPage, IMAGEINDEX::II_CURRENT);
    Img src;
    if (!cur)
        return RECERR::API_PARAMETER_ERR;
    if (!pImg || (pDstSize && (pDstSize->cx <= 0 || pDstSize->cy <= 0)))
        return setErr(RECERR::API_PARAMETER_ERR, "null description or empty size");
    RECERR_T rc = unpack(pBitmap, *pImg, sessionFormat(sid), src);
    if (rc < 0)
        return rc;
    if (pDstSize)
        src = stretch(src, {0, 0, src.w, src.h}, pDstSize->cx, pDstSize->cy, stsGetInt(sid, "Kernel.Img.StretchMode", IMG_STRETCHMODE::STRETCH_DELETE));
    paste(*cur, src, xDst, yDst);
    return ok();
}

RECAPI RECERR_T kRecSetImgFormat(int32_t sid, int32_t LineOrder, int32_t Padding, int32_t RGBOrder)
{
    if (LineOrder < IMG_LINEORDER::TOP_DOWN || LineOrder > IMG_LINEORDER::BOTTOM_UP
        || Padding < IMG_PADDING::PAD_BYTEBOUNDARY || Padding > IMG_PADDING::PAD_DWORDBOUNDARY
        || RGBOrder < IMG_RGBORDER::COLOR_RGB || RGBOrder > IMG_RGBORDER::COLOR_BGRA)
        return setErr(RECERR::API_PARAMETER_ERR, "unknown line order, padding or RGB order");
    if (!stsSetInt(sid, "Kernel.Img.LineOrder", LineOrder) || !stsSetInt(sid, "Kernel.Img.Padding", Padding) ||
        !stsSetInt(sid, "Kernel.Img.RGBOrder", RGBOrder))
        return setErr(RECERR::API_PARAMETER_ERR, "cannot set the image format of this session");
    return ok();
}

RECAPI RECERR_T kRecGetImgFormat(int32_t sid, int32_t* LineOrder, int32_t* Padding, int32_t* RGBOrder)
{
    Format f = sessionFormat(sid);
    if (LineOrder)
        *LineOrder = f.lineOrder;
    if (Padding)
        *Padding = f.padding;
    if (RGBOrder)
        *RGBOrder = f.rgbOrder;
    return ok();
}

// ---- area edits ----

RECAPI RECERR_T kRecRotateImgArea(int32_t sid, void* hPage, int32_t iiImg, const RECT* pSrcRect, int32_t Rotation, IMG_INFO* pImg, void** ppBitmap)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img a;
    *ppBitmap = nullptr;
    RECERR_T rc = Rotation < IMG_ROTATE::ROT_NO || Rotation > IMG_ROTATE::ROT_FLIP ? setErr(RECERR::API_PARAMETER_ERR, "unknown rotation")
                  : getArea(sid, hPage, iiImg, pSrcRect, nullptr, IMG_STRETCHMODE::STRETCH_DELETE, a);
    if (rc < 0)
        return rc;
    *ppBitmap = pack(rotate(a, Rotation), sessionFormat(sid), pImg);
    return ok();
}

RECAPI RECERR_T kRecInvertImgArea(int32_t sid, void* hPage, const RECT* pRect)
{
    std::lock_guard<std::mutex> g(imgLock);
    return eachPixel(hPage, pRect, [](uint32_t c) { return (c & 0xFF000000u) | (~c & 0xFFFFFF); });
}

RECAPI RECERR_T kRecClearImgArea(int32_t sid, void* hPage, const RECT* pRect)
{
    std::lock_guard<std::mutex> g(imgLock);
    return eachPixel(hPage, pRect, [](uint32_t) { return 0xFFFFFFFFu; });
}

RECAPI RECERR_T kRecFillImgArea(int32_t sid, void* hPage, const RECT* pRect, uint32_t color, int32_t flags)
{
    std::lock_guard<std::mutex> g(imgLock);
    uint32_t c = 0xFF000000u | swapRB(color & 0xFFFFFF);
    return eachPixel(hPage, pRect, [c](uint32_t) { return c; });
}

namespace
{
    // Copy and merge: the source area stretched onto the destination rectangle.
    RECERR_T copyArea(void* hDst, const RECT* rectDst, void* hSrc, const RECT* rectSrc, const uint32_t* transparent)
    {
        Img* src = pageImg(hSrc, IMAGEINDEX::II_CURRENT);
        Img* dst = src ? pageImg(hDst, IMAGEINDEX::II_CURRENT) : nullptr;
        RECT rs, rd;
        if (!dst)
            return RECERR::API_PARAMETER_ERR;
        if (!clipArea(*src, rectSrc, rs))
            return setErr(RECERR::API_PARAMETER_ERR, "empty source area");
        rd = rectDst ? *rectDst : rs;
        if (rd.right <= rd.left || rd.bottom <= rd.top)
            return setErr(RECERR::API_PARAMETER_ERR, "empty destination area");
        paste(*dst, stretch(*src, rs, rd.right - rd.left, rd.bottom - rd.top, IMG_STRETCHMODE::STRETCH_DELETE), rd.left, rd.top, transparent);
        return ok();
    }
}

RECAPI RECERR_T kRecCopyImgArea(int32_t sid, void* hPageDst, const RECT* rectDst, void* hPageSrc, const RECT* rectSrc)
{
    std::lock_guard<std::mutex> g(imgLock);
    return copyArea(hPageDst, rectDst, hPageSrc, rectSrc, nullptr);
}

RECAPI RECERR_T kRecMergeImgArea(int32_t sid, void* hPageDst, const RECT* rectDst, void* hPageSrc, const RECT* rectSrc, uint32_t color)
{
    std::lock_guard<std::mutex> g(imgLock);
    uint32_t transparent = swapRB(color & 0xFFFFFF);
    return copyArea(hPageDst, rectDst, hPageSrc, rectSrc, &transparent);
}

// ---- transforms ----

RECAPI RECERR_T kRecTransformImg(int32_t sid, void* hPage, int32_t iiImg, const RECT* pSrcRect, const SIZE* pDstSize, uint16_t BitsPerPixel, void** phPageOut)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img a;
    *phPageOut = nullptr;
    if (BitsPerPixel && !goodBpp(BitsPerPixel))
        return setErr(RECERR::IMG_BITSPERPIXEL_ERR, "bits per pixel must be 1, 8, 24 or 32");
    RECERR_T rc = getArea(sid, hPage, iiImg, pSrcRect, pDstSize, stsGetInt(sid, "Kernel.Img.StretchMode", IMG_STRETCHMODE::STRETCH_DELETE), a);
    if (rc < 0)
        return rc;
    *phPageOut = loadedPage(BitsPerPixel ? convert(a, BitsPerPixel) : a);
    return ok();
}

RECAPI RECERR_T kRecTransformImgPalette(int32_t sid, void* hPage, int32_t iiImg, const RECT* pSrcRect, const SIZE* pDstSize, void** phPageOut)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img a;
    *phPageOut = nullptr;
    RECERR_T rc = getArea(sid, hPage, iiImg, pSrcRect, pDstSize, IMG_STRETCHMODE::STRETCH_DELETE, a);
    if (rc < 0)
        return rc;
    if (a.bpp != 8 || a.pal.empty())
    {
        Img d = blankImg(a.w, a.h, 8, a.dpix, a.dpiy);
        std::set<uint32_t> seen;
        for (int32_t y = 0; y < a.h && d.pal.size() <= 256; ++y)
            for (int32_t x = 0; x < a.w && d.pal.size() <= 256; ++x)
                if (seen.insert(argbAt(a, x, y) & 0xFFFFFF).second)
                    d.pal.push_back(argbAt(a, x, y) & 0xFFFFFF);
        if (d.pal.size() > 256)
            for (uint32_t i = 0; i < 256; ++i)
                d.pal[i] = ((i >> 5) * 255 / 7) << 16 | (((i >> 2) & 7) * 255 / 7) << 8 | (i & 3) * 255 / 3;
        d.pal.resize(256);
        for (int32_t y = 0; y < a.h; ++y)
            for (int32_t x = 0; x < a.w; ++x)
                setPx(d, x, y, nearest(d.pal, argbAt(a, x, y)));
        a = d;
    }
    *phPageOut = loadedPage(a);
    return ok();
}

RECAPI RECERR_T kRecTransformImgByMatrix(int32_t sid, void* hPage, const SIZE* newsize, const double* pMatrix)
{
    std::lock_guard<std::mutex> g(imgLock);
    if (!pMatrix)
        return setErr(RECERR::API_PARAMETER_ERR, "null matrix");
    double m[9] = {pMatrix[0], pMatrix[1], pMatrix[2], pMatrix[3], pMatrix[4], pMatrix[5], pMatrix[6], pMatrix[7], 1};
    return transformPage(hPage, newsize, m);
}

RECAPI RECERR_T kRecTransformImgByPoints(int32_t sid, void* hPage, const SIZE* newsize, const POINT* pOriginal, const POINT* pTransformed, int32_t nPoints)
{
    std::lock_guard<std::mutex> g(imgLock);
    if (!pOriginal || !pTransformed || nPoints < 3)
        return setErr(RECERR::API_PARAMETER_ERR, "at least 3 point pairs are needed");
    // Normal equations of the least-squares affine fit: N * (a, b, c) = (sum x x', sum y x', sum x').
    double n[9] = {0}, rx[3] = {0}, ry[3] = {0}, inv[9];
    for (int32_t i = 0; i < nPoints; ++i)
    {
        double v[3] = {(double)pOriginal[i].x, (double)pOriginal[i].y, 1};
        for (int32_t j = 0; j < 3; ++j)
        {
            for (int32_t k = 0; k < 3; ++k)
                n[j * 3 + k] += v[j] * v[k];
            rx[j] += v[j] * pTransformed[i].x;
            ry[j] += v[j] * pTransformed[i].y;
        }
    }
    if (!invert(n, inv))
        return setErr(RECERR::API_PARAMETER_ERR, "the points lie on one line");
    double m[9] = {0, 0, 0, 0, 0, 0, 0, 0, 1};
    for (int32_t j = 0; j < 3; ++j)
        for (int32_t k = 0; k < 3; ++k)
            m[j] += inv[j * 3 + k] * rx[k], m[3 + j] += inv[j * 3 + k] * ry[k];
    return transformPage(hPage, newsize, m);
}

RECAPI RECERR_T kRecTransformCoordinates(void* hPage, int32_t iiDst, int32_t iiSrc, int32_t nPoints, POINT* pPoint)
{
    std::lock_guard<std::mutex> g(imgLock);
    if (!isPage(hPage) || iiDst < IMAGEINDEX::II_ORIGINAL || iiDst > IMAGEINDEX::II_BW
        || iiSrc < IMAGEINDEX::II_ORIGINAL || iiSrc > IMAGEINDEX::II_BW || (nPoints > 0 && !pPoint))
        return setErr(RECERR::API_PARAMETER_ERR, "bad page, image index or points");
    Page* p = (Page*)hPage;
    double m[9];
    bool fromOriginal = iiSrc == IMAGEINDEX::II_ORIGINAL, toOriginal = iiDst == IMAGEINDEX::II_ORIGINAL;
    if (fromOriginal == toOriginal)
        return ok();
    if (fromOriginal)
        memcpy(m, p->xform, sizeof m);
    else if (!invert(p->xform, m))
        return setErr(RECERR::API_PARAMETER_ERR, "the page's map cannot be inverted");
    for (int32_t i = 0; i < nPoints; ++i)
        pPoint[i] = mapPoint(m, pPoint[i]);
    return ok();
}

RECAPI RECERR_T kRecSetImgPalette(void* hPage, const uint8_t* pPal)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img* im = pageImg(hPage, IMAGEINDEX::II_CURRENT);
    if (!im)
        return RECERR::API_PARAMETER_ERR;
    if (im->bpp != 8)
        return setErr(RECERR::IMG_BITSPERPIXEL_ERR, "only an 8 bpp image has a palette");
    im->pal.clear();
    for (int32_t i = 0; pPal && i < 256; ++i)
        im->pal.push_back((uint32_t)pPal[i * 3] << 16 | pPal[i * 3 + 1] << 8 | pPal[i * 3 + 2]);
    return ok();
}

RECAPI RECERR_T kRecGetImgPalette(int32_t sid, void* hPage, int32_t iiImg, uint8_t* pPal)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img* im = pageImg(hPage, iiImg);
    if (!im)
        return RECERR::API_PARAMETER_ERR;
    if (im->bpp > 8 || !pPal)
        return setErr(RECERR::IMG_BITSPERPIXEL_ERR, "only a 1 or 8 bpp image has a palette");
    memset(pPal, 0, 768);
    for (uint32_t i = 0; i < (im->bpp == 1 ? 2u : 256u); ++i)
    {
        uint32_t c = toArgb(*im, i);
        pPal[i * 3] = (c >> 16) & 0xFF, pPal[i * 3 + 1] = (c >> 8) & 0xFF, pPal[i * 3 + 2] = c & 0xFF;
    }
    return ok();
}

// ---- direct access ----

RECAPI RECERR_T kRecLockBitmap(void* page, int32_t iiImg, BOOL32 forWrite, IMG_INFO* Img_, void** pBitmap)
{
    std::lock_guard<std::mutex> g(imgLock);
    if (pBitmap)
        *pBitmap = nullptr;
    if (forWrite && iiImg != IMAGEINDEX::II_CURRENT)
        return setErr(RECERR::API_PARAMETER_ERR, "only the current image can be written");
    Img* im = pageImg(page, iiImg);
    if (!im)
        return RECERR::API_PARAMETER_ERR;
    fillInfo(*im, im->stride(), Img_);
    if (pBitmap)
        *pBitmap = im->px.data();
    return ok();
}

RECAPI RECERR_T kRecStartReadImg(int32_t sid, void* hPage, int32_t iiImg, const RECT* pRect, int32_t imgRotation, uint16_t* pBytes)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img* im = pageImg(hPage, iiImg);
    RECT r;
    if (!im)
        return RECERR::API_PARAMETER_ERR;
    if (!clipArea(*im, pRect, r) || imgRotation < IMG_ROTATE::ROT_NO || imgRotation > IMG_ROTATE::ROT_FLIP)
        return setErr(RECERR::API_PARAMETER_ERR, "empty area or unknown rotation");
    bool turn = imgRotation == IMG_ROTATE::ROT_RIGHT || imgRotation == IMG_ROTATE::ROT_LEFT;
    *pBytes = (uint16_t)rowBytes(turn ? r.bottom - r.top : r.right - r.left, im->bpp, sessionFormat(sid).padding);
    return ok();
}

RECAPI RECERR_T kRecStartWriteImgEx(int32_t sid, const IMG_INFO* img, int32_t flags, void* pReserved, void** handle)
{
    std::lock_guard<std::mutex> g(imgLock);
    *handle = nullptr;
    if (!img || img->Size.cx <= 0 || img->Size.cy <= 0)
        return setErr(RECERR::API_PARAMETER_ERR, "empty image description");
    if (!goodBpp(img->BitsPerPixel))
        return setErr(RECERR::IMG_BITSPERPIXEL_ERR, "bits per pixel must be 1, 8, 24 or 32");
    Img im = blankImg(img->Size.cx, img->Size.cy, img->BitsPerPixel, img->DPI.cx, img->DPI.cy);
    if (im.bpp == 8 && img->IsPalette)
        im.pal = greyPalette();
    *handle = loadedPage(im);
    return ok();
}

// ---- image files ----

RECAPI RECERR_T kRecOpenImgFile(const char* pFilename, void** hIFile, BOOL32 bWrite)
{
    std::lock_guard<std::mutex> g(imgLock);
    std::vector<uint8_t> d;
    *hIFile = nullptr;
    if (!pFilename || !*pFilename)
        return setErr(RECERR::API_PARAMETER_ERR, "no file name");
    if (!bWrite && !fileRead(pFilename, d))
        return setErr(RECERR::IMF_FILE_ERR, "cannot read the image file");
    ImgFile* f = new ImgFile {pFilename, bWrite != 0};
    imgFiles.insert(f);
    *hIFile = f;
    return ok();
}

RECAPI RECERR_T kRecCloseImgFile(void* hIFile)
{
    std::lock_guard<std::mutex> g(imgLock);
    if (!imgFiles.erase((ImgFile*)hIFile))
        return setErr(RECERR::API_PARAMETER_ERR, "not an open image file");
    delete (ImgFile*)hIFile;
    return ok();
}

RECAPI RECERR_T kRecSaveImgArea(int32_t sid, void* hIFile, int32_t Imgfileformat, void* hPage, int32_t img, const RECT* pRect, BOOL32 bAppend)
{
    std::lock_guard<std::mutex> g(imgLock);
    if (!imgFiles.count((ImgFile*)hIFile))
        return setErr(RECERR::API_PARAMETER_ERR, "not an open image file");
    if (!((ImgFile*)hIFile)->write)
        return setErr(RECERR::IMF_FILE_ERR, "the image file is open for reading");
    return saveArea(sid, ((ImgFile*)hIFile)->path, Imgfileformat, hPage, img, pRect, bAppend);
}

RECAPI RECERR_T kRecSaveImgAreaF(int32_t sid, const char* pFilename, int32_t Imgfileformat, void* hPage, int32_t img, const RECT* pRect, BOOL32 bAppend)
{
    std::lock_guard<std::mutex> g(imgLock);
    if (!pFilename || !*pFilename)
        return setErr(RECERR::API_PARAMETER_ERR, "no file name");
    return saveArea(sid, pFilename, Imgfileformat, hPage, img, pRect, bAppend);
}

RECAPI RECERR_T kRecGetImgFilePageInfo(int32_t sid, void* hIFile, int32_t nPage, IMG_INFO* pImg, int32_t* pFormat)
{
    std::lock_guard<std::mutex> g(imgLock);
    std::vector<Img> pages;
    if (!imgFiles.count((ImgFile*)hIFile))
        return setErr(RECERR::API_PARAMETER_ERR, "not an open image file");
    RECERR_T rc = readImageFile(((ImgFile*)hIFile)->path, pages, pFormat);
    if (rc < 0)
        return rc;
    if (nPage < 0 || nPage >= (int32_t)pages.size())
        return setErr(RECERR::API_INDEX_ERR, "no such page in the file");
    fillInfo(pages[nPage], pages[nPage].stride(), pImg);
    return ok();
}

RECAPI RECERR_T kRecIsMultipageImgFileFormat(int32_t format, BOOL32* bMultipage)
{
    if (format != IMF_FORMAT::BMP_UNCOMPRESSED && format != IMF_FORMAT::TIFF_UNCOMPRESSED)
        return setErr(RECERR::IMF_FORMAT_ERR, "unknown image file format");
    *bMultipage = format == IMF_FORMAT::TIFF_UNCOMPRESSED;
    return ok();
}

RECAPI RECERR_T kRecGetThumbnailImgInfo(int32_t sid, IMG_INFO* pThumbnail, uint32_t* color)
{
    Img im;
    im.w = stsGetInt(sid, "Kernel.Img.Thumbnail.Size.X"), im.h = stsGetInt(sid, "Kernel.Img.Thumbnail.Size.Y");
    im.bpp = stsGetInt(sid, "Kernel.Img.Thumbnail.BitsPerPixel");
    fillInfo(im, rowBytes(im.w, im.bpp, IMG_PADDING::PAD_DWORDBOUNDARY), pThumbnail);
    *color = (uint32_t)stsGetInt(sid, "Kernel.Img.Thumbnail.Color");
    return ok();
}

// ---- clean-up ----

RECAPI RECERR_T kRecLineRemoval(int32_t sid, void* hPage, const RECT* pRect)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img* im = pageImg(hPage, IMAGEINDEX::II_CURRENT);
    RECT r;
    if (!im)
        return RECERR::API_PARAMETER_ERR;
    if (!clipArea(*im, pRect, r))
        return setErr(RECERR::API_PARAMETER_ERR, "empty area");
    Page* p = (Page*)hPage;
    std::vector<Line> hs = findLines(*im, r, true, std::max(2, im->w / 4)), vs = findLines(*im, r, false, std::max(2, im->h / 4));
    p->lines.clear();
    for (const Line& l : hs)
        p->lines.push_back(toRline(l, true));
    for (const Line& l : vs)
        p->lines.push_back(toRline(l, false));
    p->frames = findFrames(hs, vs);
    for (int32_t k = 0; k < 2; ++k)
        for (const Line& l : k ? vs : hs)
            for (int32_t q = l.p0; q <= l.p1; ++q)
                for (int32_t a = l.a; a <= l.b; ++a)
                    setPx(*im, k ? q : a, k ? a : q, fromArgb(*im, 0xFFFFFFFFu));
    return ok();
}

namespace
{
    // The page's original-image points from current-image points, for iiImg II_ORIGINAL.
    POINT toImage(const Page* p, int32_t iiImg, POINT pt)
    {
        double inv[9];
        return iiImg == IMAGEINDEX::II_ORIGINAL && invert(p->xform, inv) ? mapPoint(inv, pt) : pt;
    }
}

RECAPI RECERR_T kRecGetLineInfo(void* hPage, int32_t iiImg, RLINE* pLine, int32_t nLine)
{
    std::lock_guard<std::mutex> g(imgLock);
    if (!isPage(hPage) || iiImg < IMAGEINDEX::II_ORIGINAL || iiImg > IMAGEINDEX::II_BW || !pLine)
        return setErr(RECERR::API_PARAMETER_ERR, "bad page or image index");
    Page* p = (Page*)hPage;
    if (nLine < 0 || nLine >= (int32_t)p->lines.size())
        return setErr(RECERR::API_INDEX_ERR, "no such line");
    *pLine = p->lines[nLine];
    pLine->ptStart = toImage(p, iiImg, pLine->ptStart);
    pLine->ptEnd = toImage(p, iiImg, pLine->ptEnd);
    return ok();
}

RECAPI RECERR_T kRecGetFrameInfo(void* hPage, int32_t iiImg, CELL_INFO* pFrame, int32_t nFrame)
{
    std::lock_guard<std::mutex> g(imgLock);
    if (!isPage(hPage) || iiImg < IMAGEINDEX::II_ORIGINAL || iiImg > IMAGEINDEX::II_BW || !pFrame)
        return setErr(RECERR::API_PARAMETER_ERR, "bad page or image index");
    Page* p = (Page*)hPage;
    if (nFrame < 0 || nFrame >= (int32_t)p->frames.size())
        return setErr(RECERR::API_INDEX_ERR, "no such frame");
    *pFrame = p->frames[nFrame];
    POINT tl = toImage(p, iiImg, {pFrame->rectBBox.left, pFrame->rectBBox.top});
    POINT br = toImage(p, iiImg, {pFrame->rectBBox.right, pFrame->rectBBox.bottom});
    pFrame->rectBBox = {tl.x, tl.y, br.x, br.y};
    return ok();
}

RECAPI RECERR_T kRecDetectFillingMethod(int32_t sid, void* hPage, void* pReserved)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img* im = pageImg(hPage, IMAGEINDEX::II_CURRENT);
    if (!im)
        return RECERR::API_PARAMETER_ERR;
    std::vector<Blob> all = blobs(*im, {0, 0, im->w, im->h});
    size_t specks = std::count_if(all.begin(), all.end(), [](const Blob& b) { return b.px.size() <= 4; });
    int32_t fm = specks * 2 > all.size() ? FILLINGMETHOD::FM_DRAFTDOT : FILLINGMETHOD::FM_OMNIFONT;
    if (!stsSetInt(sid, "Kernel.OcrMgr.DefaultFillingMethod", fm))
        return setErr(RECERR::API_PARAMETER_ERR, "cannot set the session's filling method");
    return ok();
}

RECAPI RECERR_T kRecForceDespeckleImg(int32_t sid, void* hPage, const RECT* pRect, int32_t method, int32_t level)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img* im = pageImg(hPage, IMAGEINDEX::II_CURRENT);
    RECT r;
    if (!im)
        return RECERR::API_PARAMETER_ERR;
    if (!clipArea(*im, pRect, r) || level < 1 || level > 100)
        return setErr(RECERR::API_PARAMETER_ERR, "empty area or level out of 1-100");
    size_t most = std::max(1, level / 10);
    for (const Blob& b : blobs(*im, r))
        if (b.px.size() <= most)
            whiten(*im, b);
    return ok();
}

RECAPI RECERR_T kRecRemovePunchHoles(int32_t sid, void* hPage, const RECT* pROIs, int32_t nROIs, RECT** lpHoles, int32_t* pnCount,
                                     int32_t flags, uint32_t minDiameter, uint32_t maxDiameter)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img* im = pageImg(hPage, IMAGEINDEX::II_CURRENT);
    if (!im)
        return RECERR::API_PARAMETER_ERR;
    if (!lpHoles || !pnCount || (nROIs > 0 && !pROIs))
        return setErr(RECERR::API_PARAMETER_ERR, "null holes, count or ROIs");
    auto fits = [&](const RECT& b) {
        uint32_t d = (uint32_t)std::max(b.right - b.left, b.bottom - b.top);
        return d >= minDiameter && d <= maxDiameter;
    };
    if (!(flags & PHOLE_FLAGS::PHOLE_DETECT))
    {
        // Removing only: the caller's hole rectangles are whitened.
        for (int32_t i = 0; (flags & PHOLE_FLAGS::PHOLE_REMOVE) && *lpHoles && i < *pnCount; ++i)
        {
            RECT r;
            if (fits((*lpHoles)[i]) && clipArea(*im, &(*lpHoles)[i], r))
                eachPixel(hPage, &r, [](uint32_t) { return 0xFFFFFFFFu; });
        }
        return ok();
    }
    std::vector<RECT> rois(pROIs, pROIs + std::max(nROIs, 0));
    if (rois.empty())
        rois.push_back({0, 0, im->w, im->h});
    std::vector<RECT> holes;
    for (const RECT& roi : rois)
    {
        RECT r;
        if (!clipArea(*im, &roi, r))
            continue;
        for (const Blob& b : blobs(*im, r))
        {
            int32_t w = b.box.right - b.box.left, h = b.box.bottom - b.box.top, d = std::max(w, h);
            double fill = (double)b.px.size() / ((double)w * h);
            bool dup = std::any_of(holes.begin(), holes.end(), [&](const RECT& o) { return !memcmp(&o, &b.box, sizeof o); });
            if (dup || std::abs(w - h) * 5 > d || fill < 0.6 || fill > 0.9 || !fits(b.box))
                continue;
            holes.push_back(b.box);
            if (flags & PHOLE_FLAGS::PHOLE_REMOVE)
                whiten(*im, b);
        }
    }
    *pnCount = (int32_t)holes.size();
    *lpHoles = nullptr;
    if (!holes.empty())
    {
        *lpHoles = (RECT*)recAlloc(holes.size() * sizeof(RECT));
        memcpy(*lpHoles, holes.data(), holes.size() * sizeof(RECT));
    }
    return ok();
}

RECAPI RECERR_T kRecRemoveRedEye(void* page, const RECT* pRect)
{
    std::lock_guard<std::mutex> g(imgLock);
    return eachPixel(page, pRect, [](uint32_t c) {
        uint32_t r = (c >> 16) & 0xFF, gr = (c >> 8) & 0xFF, b = c & 0xFF;
        return r >= 100 && r >= 2 * gr && r >= 2 * b ? (c & 0xFF00FFFFu) | ((gr + b) / 2) << 16 : c;
    });
}

RECAPI RECERR_T kRecDetectBook(int32_t sid, void* hPage, CUT_INFO* info)
{
    std::lock_guard<std::mutex> g(imgLock);
    Img* im = pageImg(hPage, IMAGEINDEX::II_CURRENT);
    if (!im)
        return RECERR::API_PARAMETER_ERR;
    int32_t best = im->w / 2;
    int64_t bestSum = -1;
    for (int32_t x = im->w / 3; x < std::max(im->w * 2 / 3, im->w / 3 + 1); ++x)
    {
        int64_t sum = 0;
        for (int32_t y = 0; y < im->h; ++y)
            sum += lum(argbAt(*im, x, y));
        if (bestSum < 0 || sum < bestSum || (sum == bestSum && std::abs(x - im->w / 2) < std::abs(best - im->w / 2)))
            bestSum = sum, best = x;
    }
    *info = CUT_INFO {{best, 0}, {best, im->h - 1}};
    return ok();
}

RECAPI RECERR_T kRecGetMorFaxed(int32_t sid, BOOL32* bMorFaxed)
{
    std::lock_guard<std::mutex> g(imgLock);
    *bMorFaxed = morFax.count(sid) && morFax[sid];
    return ok();
}

RECAPI RECERR_T kRecSetMorFaxed(int32_t sid, BOOL32 bMorFaxed)
{
    std::lock_guard<std::mutex> g(imgLock);
    morFax[sid] = bMorFaxed != 0;
    return ok();
}
