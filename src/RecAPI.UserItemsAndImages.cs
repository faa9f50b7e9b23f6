using System;
using System.Collections.Generic;
using System.Text;
using OmniPageCSDK.ArgTypes;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace OmniPageCSDK.CAPI
{
    public sealed partial class RecAPI
    {

        #region Get next item from the list of user-defined items

        public static RECERR kRecGetNextItemUD(int sid, out String pUDitem, out uint pitemattrib)
        {
            var buffer = new StringBuilder(MAXUDITEMLEN);
            // The length is passed as Capacity * 2, which is the buffer size in bytes for UTF-16
            // text. For example, a capacity of 256 characters is passed as 512.
            RECERR result = _kRecGetNextItemUD(sid, buffer, buffer.Capacity * 2, out pitemattrib);
            pUDitem = buffer.ToString();
            return result;
        }

        #endregion

        #region Get all items from the list of user-defined items (with or w/o section

        /// <summary>
        /// 获取所有UD对象
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="section"></param>
        /// <param name="itemnames"></param>
        /// <param name="itemattribs"></param>
        /// <param name="noSection"></param>
        /// <returns></returns>
        private static RECERR kRecGetAllItemsUDInternal(int sid, String section, out String[] itemnames, out uint[] itemattribs, Boolean noSection)
        {
            // Names and attributes are gathered in parallel lists, so index i of one array always
            // belongs with index i of the other.
            var itemlist = new List<string>();
            var attriblist = new List<uint>();
            String s;
            uint attrib;
            itemnames = null;
            itemattribs = null;

            RECERR rc = RECERR.REC_OK;
            if (noSection)
            {
                rc = kRecGetFirstItemUD(sid, out s, out attrib);
            }
            else
            {
                rc = kRecGetFirstItemUD(sid, section, out s, out attrib);
            }

            // If even the first item cannot be read, the call returns here with the outputs still
            // null rather than set to empty arrays.
            if (rc != RECERR.REC_OK) return rc;

            // The first item comes from a separate "first" call, which also sets the position for
            // the "next" calls that follow. The "next" calls therefore depend on this call having
            // succeeded first.
            itemlist.Add(s);
            attriblist.Add(attrib);

            do
            {
                rc = kRecGetNextItemUD(sid, out s, out attrib);
                if (rc == RECERR.REC_OK)
                {
                    itemlist.Add(s);
                    attriblist.Add(attrib);
                }
            }
            while (rc == RECERR.REC_OK);

            // The loop stops at the first code that is not REC_OK. SPL_NOMORE_WARN is the normal
            // end of the list. Any other code is returned with both out arrays left null, so items
            // gathered so far are discarded.
            if (rc != RECERR.SPL_NOMORE_WARN) return rc;

            itemnames = itemlist.ToArray();
            itemattribs = attriblist.ToArray();

            return RECERR.REC_OK;
        }

        /// <summary>
        /// 获取以section开始的所有UD对象
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="section"></param>
        /// <param name="itemnames"></param>
        /// <param name="itemattribs"></param>
        /// <returns></returns>
        public static RECERR kRecGetAllItemsUD(int sid, String section, out String[] itemnames, out uint[] itemattribs)
        {
            return kRecGetAllItemsUDInternal(sid, section, out itemnames, out itemattribs, false);
        }

        /// <summary>
        /// 获取所有UD对象
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="itemnames"></param>
        /// <param name="itemattribs"></param>
        /// <returns></returns>
        public static RECERR kRecGetAllItemsUD(int sid, out String[] itemnames, out uint[] itemattribs)
        {
            return kRecGetAllItemsUDInternal(sid, null, out itemnames, out itemattribs, true);
        }

        #endregion

        #region Add item to the list of user-defined items (with or w/o section)

        /// <summary>
        /// 添加UD对象
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="pUDitem"></param>
        /// <param name="itemattrib"></param>
        /// <returns></returns>
        public static RECERR kRecAddItemUD(int sid, String pUDitem, uint itemattrib)
        {
            // IntPtr.Zero is passed as the section pointer, so the item is added without a section
            // name.
            return _kRecAddItemUD(sid, IntPtr.Zero, pUDitem, itemattrib);
        }

        #endregion

        #region Add list of user-defined items

        /// <summary>
        /// Add list of user-defined items to the list of UD items
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="filename"></param>
        /// <param name="section">can be NULL</param>
        /// <param name="keepSection"></param>
        /// <returns></returns>
        public static RECERR kRecAddListUD(int sid, String filename, String section, Boolean keepSection)
        {
            if (keepSection)
            {
                // When keepSection is true, the section argument is ignored and (IntPtr)(-1) is
                // passed in its place to the "Keep" entry point.
                return _kRecAddListUDKeep(sid, filename, (IntPtr)(-1));
            }
            else
            {
                return _kRecAddListUD(sid, filename, section);
            }

        }

        #endregion

        #region Delete item from the list of user-defined items (with or w/o section)

        /// <summary>
        /// Delete item from the list of user-defined items
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="pUDitem"></param>
        /// <param name="itemattrib"></param>
        /// <returns></returns>
        public static RECERR kRecDeleteItemUD(int sid, String pUDitem, uint itemattrib)
        {
            // IntPtr.Zero is passed as the section pointer, matching how kRecAddItemUD adds items
            // without a section.
            return _kRecDeleteItemUD(sid, IntPtr.Zero, pUDitem, itemattrib);
        }

        #endregion

        #region Deprecated interface
        /// <summary>
        /// Get section name by index
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="nSectIndex">Index of the section to get the name for. Section numeration starts with 0.</param>
        /// <param name="pSectName"> Section name corresponding to the given index number</param>
        /// <returns></returns>
        [Obsolete("Deprecated method")]
        public static RECERR kRecGetSection(int sid, int nSectIndex, out String pSectName)
        {
            var buffer = new StringBuilder(MAXSECTNAMELEN);
            // Unlike the UD item readers, the length here is passed as the capacity in characters,
            // not doubled to bytes.
            RECERR result = _kRecGetSection(sid, nSectIndex, buffer, buffer.Capacity);
            pSectName = buffer.ToString();
            return result;
        }

        public static RECERR kRecGetItemCount(int sid, out UIntPtr pItemCount)
        {
            // Forwards to the overload with 0u as the second argument.
            return kRecGetItemCount(sid, 0u, out pItemCount);
        }

        /// <summary>
        /// Get item from the section by section and item indices
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="nSectIndex">Index of the section to get the text line from. Section numeration starts with 0</param>
        /// <param name="nItemIndex">Index of the item to get. Item numeration in each section starts with 0.</param>
        /// <param name="pItem"> Item corresponding to the given index numbers.</param>
        /// <param name="pFlag"></param>
        /// <returns></returns>
        [Obsolete("Deprecated method")]
        public static RECERR kRecGetSectItem(int sid, uint nSectIndex, uint nItemIndex,
                                     out String pItem, out uint pFlag)
        {
            var buffer = new StringBuilder(MAXUDITEMLEN);
            // The length is doubled to bytes, as in kRecGetNextItemUD.
            RECERR result = _kRecGetSectItem(sid, nSectIndex, nItemIndex, buffer, buffer.Capacity * 2, out pFlag);
            pItem = buffer.ToString();
            return result;
        }

        /// <summary>
        /// Get section by name
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="section"> Section name for which to retrieve the content</param>
        /// <param name="pString"> Return the string from the section</param>
        /// <param name="pAttrib">Return attribute of the section</param>
        /// <returns></returns>
        public static RECERR kRecGetSectionContent(int sid, String section, out String pString, out uint pAttrib)
        {
            IntPtr handle;
            RECERR result = _kRecGetSectionContentW(sid, section, out handle, out pAttrib);
            // The string must be copied into managed memory before _kRecFree releases the native
            // buffer. Reversing these two lines would read freed memory.
            pString = Marshal.PtrToStringUni(handle);
            _kRecFree(handle);
            return result;
        }

        #endregion

        #region Free image data in memory

        /// <summary>
        /// Deallocates page image data.
        /// </summary>
        /// <param name="hPage"></param>
        /// <returns></returns>
        public static RECERR kRecFreeImg(IntPtr hPage)
        {
            Dictionary<CHECKWORD_CB.CallBackDelegate, bool> removedCallbacks;
            // Callback delegates registered for this page handle are dropped before the page
            // itself is freed, so the dictionary no longer keeps them alive. A missing entry is
            // not an error.
            checkWordCallBacks.TryRemove(hPage, out removedCallbacks);

            return _kRecFreeImg(hPage);
        }


        #endregion

        #region Transformations
        /// <summary>
        /// Transform coordinates
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiDst"></param>
        /// <param name="iiSrc"></param>
        /// <param name="pPoint"> Array of points</param>
        /// <returns></returns>
        public static RECERR kRecTransformCoordinates(IntPtr hPage,
                IMAGEINDEX iiDst, IMAGEINDEX iiSrc,
                POINT[] pPoint)
        {
            // The point count is taken from the array length. A null array throws before any
            // native call is made.
            return _kRecTransformCoordinates(hPage, iiDst, iiSrc, pPoint.Length,
                    pPoint);
        }

        #region  Transform image

        /// <summary>
        /// Each overload passes the omitted RECT or SIZE as a null pointer (IntPtr.Zero) in place
        /// of a reference.
        /// </summary>
        public static RECERR kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, RECT pSrcRect,
                                      SIZE pDstSize, ushort BitsPerPixel,
                                      out IntPtr phPageOut)
        {
            return _kRecTransformImg(sid, hPage, iiImg, ref pSrcRect, ref pDstSize, BitsPerPixel, out phPageOut);
        }

        public static RECERR kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, SIZE pDstSize,
                                      ushort BitsPerPixel, out IntPtr phPageOut)
        {
            return _kRecTransformImg(sid, hPage, iiImg, IntPtr.Zero, ref pDstSize, BitsPerPixel, out phPageOut);
        }

        public static RECERR kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, RECT pSrcRect,
                                      ushort BitsPerPixel, out IntPtr phPageOut)
        {
            return _kRecTransformImg(sid, hPage, iiImg, ref pSrcRect, IntPtr.Zero, BitsPerPixel, out phPageOut);
        }

        public static RECERR kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg,
                                      ushort BitsPerPixel, out IntPtr phPageOut)
        {
            return _kRecTransformImg(sid, hPage, iiImg, IntPtr.Zero, IntPtr.Zero, BitsPerPixel, out phPageOut);
        }

        #endregion

        #region Transform image to palette

        /// <summary>
        /// The overloads follow the same pattern as kRecTransformImg. An omitted source rectangle
        /// or target size is sent as IntPtr.Zero.
        /// </summary>
        public static RECERR kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, RECT pSrcRect,
                                             SIZE pDstSize, out IntPtr phPageOut)
        {
            return _kRecTransformImgPalette(sid, hPage, iiImg, ref pSrcRect, ref pDstSize, out phPageOut);
        }

        public static RECERR kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, SIZE pDstSize, out IntPtr phPageOut)
        {
            return _kRecTransformImgPalette(sid, hPage, iiImg, IntPtr.Zero, ref pDstSize, out phPageOut);
        }

        public static RECERR kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, RECT pSrcRect, out IntPtr phPageOut)
        {
            return _kRecTransformImgPalette(sid, hPage, iiImg, ref pSrcRect, IntPtr.Zero, out phPageOut);
        }

        public static RECERR kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, out IntPtr phPageOut)
        {
            return _kRecTransformImgPalette(sid, hPage, iiImg, IntPtr.Zero, IntPtr.Zero, out phPageOut);
        }

        #endregion

        #region Fix an joint deviation of book in a image

        /// <summary>
        /// fix an joint deviation of book in a image
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static RECERR kRecDetectBook(int sid, IntPtr hPage, out CUT_INFO info)
        {
            // A fresh instance is created so the out parameter is always assigned, even when the
            // native call reports an error.
            info = new CUT_INFO();
            return _kRecDetectBook(sid, hPage, info);
        }

        #endregion

        #region Fill image data
        /// <summary>
        /// 填充图像数据
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="pImg"></param>
        /// <param name="pBitmap"></param>
        /// <param name="hPage"></param>
        /// <param name="xDst"> X coordinate of the left-bottom corner of the image area to be changed.</param>
        /// <param name="yDst"> Y coordinate of the left-bottom corner of the image area to be changed.</param>
        /// <param name="pDstSize"> Width and height of the resulting image.</param>
        /// <returns></returns>
        public static RECERR kRecPutImgArea(int sid, IMG_INFO pImg, byte[] pBitmap, IntPtr hPage,
                                    int xDst, int yDst, SIZE pDstSize)
        {
            return _kRecPutImgArea(sid, pImg, pBitmap, hPage, xDst, yDst, ref pDstSize);
        }

        public static RECERR kRecPutImgArea(int sid, IMG_INFO pImg, byte[] pBitmap, IntPtr hPage,
                                    int xDst, int yDst)
        {
            return _kRecPutImgArea(sid, pImg, pBitmap, hPage, xDst, yDst, IntPtr.Zero);
        }

        /// <summary>
        /// 填充图像数据扩展
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="pBitmap"></param>
        /// <param name="hPage"></param>
        /// <param name="xDst"></param>
        /// <param name="yDst"></param>
        /// <param name="hasSize">宽高是否设置</param>
        /// <param name="pDstSize"></param>
        /// <returns></returns>
        private static RECERR kRecPutImgArea(int sid, SKBitmap pBitmap, IntPtr hPage,
                                    int xDst, int yDst, Boolean hasSize, SIZE pDstSize)
        {
            // This pointer refers to the bitmap's own pixel memory. The bitmap must stay alive and
            // unchanged until the native call below returns.
            var ptr = pBitmap.GetPixels();
            var imginfo = new IMG_INFO();
            imginfo.DummyS = IntPtr.Zero;
            // The stride comes from Skia's RowBytes, so any row padding in the bitmap is described
            // to the engine. For example, a 101-pixel-wide BGRA row is 404 bytes.
            imginfo.BytesPerLine = (uint)pBitmap.RowBytes;
            // 32 bits per pixel is the default. Only the Gray8 case lowers it to 8.
            imginfo.BitsPerPixel = 32;
            imginfo.IsPalette = false;
            // BGR is the default order. Only Rgba8888 and Rgb888x switch it to RGB before falling
            // through to the shared branch.
            var rgb = IMG_RGBORDER.COLOR_BGR;

            switch (pBitmap.ColorType)
            {
                case SKColorType.Rgba8888:
                case SKColorType.Rgb888x:
                    rgb = IMG_RGBORDER.COLOR_RGB;
                    goto case SKColorType.Bgra8888;
                // Gray8 keeps the BGR default order. That value has no effect on the gray data,
                // but the shared branch still passes it on.
                case SKColorType.Gray8:
                    imginfo.BitsPerPixel = 8;
                    goto case SKColorType.Bgra8888;
                case SKColorType.Bgra8888:
                    {
                        imginfo.Size = new SIZE(pBitmap.Width, pBitmap.Height);
                        // The resolution is fixed at 300 by 300 for every bitmap, because SKBitmap
                        // carries no resolution.
                        imginfo.DPI = new SIZE(300, 300);
                        // A temporary settings collection carries the buffer layout: top-down
                        // rows, DWORD padding and the chosen channel order. It is deleted after
                        // the call whatever the result, so the session format is not changed.
                        var config = kRecCreateSettingsCollection(sid);
                        kRecSetImgFormat(config, IMG_LINEORDER.TOP_DOWN, IMG_PADDING.PAD_DWORDBOUNDARY, rgb);
                        // hasSize chooses between passing the target size by reference and passing
                        // a null pointer.
                        RECERR rc = hasSize ? _kRecPutImgArea(config, imginfo, ptr, hPage, xDst, yDst, ref pDstSize) : _kRecPutImgArea(config, imginfo, ptr, hPage, xDst, yDst, IntPtr.Zero);
                        kRecDeleteSettingsCollection(config);
                        return rc;
                    }
                // Any other colour type, such as Rgb565, is rejected without calling the engine.
                default:
                    return RECERR.IMG_BITSPERPIXEL_ERR;
            }
        }

        /// <summary>
        /// 填充图像数据扩展
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="pBitmap"></param>
        /// <param name="hPage"></param>
        /// <param name="xDst"></param>
        /// <param name="yDst"></param>
        /// <param name="pDstSize"></param>
        /// <returns></returns>
        public static RECERR kRecPutImgArea(int sid, SKBitmap pBitmap, IntPtr hPage,
                                    int xDst, int yDst, SIZE pDstSize)
        {
            return kRecPutImgArea(sid, pBitmap, hPage, xDst, yDst, true, pDstSize);
        }

        /// <summary>
        /// 填充图像数据扩展
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="pBitmap"></param>
        /// <param name="hPage"></param>
        /// <param name="xDst"></param>
        /// <param name="yDst"></param>
        /// <returns></returns>
        public static RECERR kRecPutImgArea(int sid, SKBitmap pBitmap, IntPtr hPage,
                                    int xDst, int yDst)
        {
            // An empty SIZE is supplied only to satisfy the signature. hasSize = false makes it
            // unused.
            return kRecPutImgArea(sid, pBitmap, hPage, xDst, yDst, false, new SIZE());
        }

        #endregion

        #region Get image data

        /// <summary>
        /// 获取图像数据
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="hasrect"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="hassize"></param>
        /// <param name="pDstSize"></param>
        /// <param name="pImg"></param>
        /// <param name="pBitmap"></param>
        /// <returns></returns>
        private static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg,
                                      Boolean hasrect, RECT pSrcRect, Boolean hassize, SIZE pDstSize,
                                      out IMG_INFO pImg, out byte[] pBitmap)
        {
            pImg = new IMG_INFO();
            IntPtr r_ptr;

            RECERR rc = RECERR.REC_OK;

            // The four branches pass a null pointer for whichever of the rectangle and size is not
            // supplied.
            if (hasrect & hassize)
            {
                rc = _kRecGetImgArea(sid, hPageIn, iiImg, ref pSrcRect, ref pDstSize, pImg, out r_ptr);
            }
            else if (hasrect)
            {
                rc = _kRecGetImgArea(sid, hPageIn, iiImg, ref pSrcRect, IntPtr.Zero, pImg, out r_ptr);
            }
            else if (hassize)
            {
                rc = _kRecGetImgArea(sid, hPageIn, iiImg, IntPtr.Zero, ref pDstSize, pImg, out r_ptr);
            }
            else
            {
                rc = _kRecGetImgArea(sid, hPageIn, iiImg, IntPtr.Zero, IntPtr.Zero, pImg, out r_ptr);
            }

            // On failure no native buffer is copied or freed, and the caller gets a null array.
            if (rc != RECERR.REC_OK)
            {
                pBitmap = null;
                return rc;
            }

            // The buffer size is stride times height. For example, 1700 bytes per line and 2200
            // rows give 3,740,000 bytes. These values come from the IMG_INFO filled in by the
            // native call.
            var nSizeBitmap = (int)(pImg.BytesPerLine * pImg.Size.cy);

            pBitmap = new byte[nSizeBitmap];
            Marshal.Copy(r_ptr, pBitmap, 0, nSizeBitmap);
            // The native buffer is released only after its contents are copied into the managed
            // array.
            _kRecFree(r_ptr);

            return rc;
        }

        /// <summary>
        /// 获取图像数据
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="iiImg"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="pDstSize"></param>
        /// <param name="hPageIn"></param>
        /// <param name="pImg"></param>
        /// <param name="pBitmap"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg,
                                      RECT pSrcRect, SIZE pDstSize,
                                      out IMG_INFO pImg, out byte[] pBitmap)
        {
            return kRecGetImgArea(sid, hPageIn, iiImg, true, pSrcRect, true, pDstSize, out pImg, out pBitmap);
        }

        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg,
                                      SIZE pDstSize,
                                      out IMG_INFO pImg, out byte[] pBitmap)
        {
            return kRecGetImgArea(sid, hPageIn, iiImg, false, new RECT(), true, pDstSize, out pImg, out pBitmap);
        }

        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg,
                                      RECT pSrcRect,
                                      out IMG_INFO pImg, out byte[] pBitmap)
        {
            return kRecGetImgArea(sid, hPageIn, iiImg, true, pSrcRect, false, new SIZE(), out pImg, out pBitmap);
        }

        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg,
                                      out IMG_INFO pImg, out byte[] pBitmap)
        {
            return kRecGetImgArea(sid, hPageIn, iiImg, false, new RECT(), false, new SIZE(), out pImg, out pBitmap);
        }

        /// <summary>
        /// 转换图像数据为位图数据
        /// </summary>
        /// <param name="pImg"></param>
        /// <param name="lineorder"></param>
        /// <param name="rgborder"></param>
        /// <param name="pPixels"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        private static RECERR ConvertImg2Bitmap(IMG_INFO pImg, IMG_LINEORDER lineorder, IMG_RGBORDER rgborder, IntPtr pPixels, out SKBitmap bmp)
        {
            RECERR rc = RECERR.REC_OK;

            SKImageInfo skinfo = new SKImageInfo(pImg.Size.cx, pImg.Size.cy);
            // Only top-down, non-palette data can be wrapped directly. Anything else returns
            // API_ERROR_ERR with bmp set to null.
            if (pImg.IsPalette || lineorder == IMG_LINEORDER.BOTTOM_UP)
            {
                rc = RECERR.API_ERROR_ERR;
                bmp = null;
                return rc;
            }

            // Only two layouts are accepted: 8 bits per pixel maps to Gray8, and 32 bits per pixel
            // in BGR or BGRA order maps to Bgra8888. Every other depth or order is rejected.
            if (pImg.BitsPerPixel == 8)
            {
                skinfo.ColorType = SKColorType.Gray8;
            }
            else if (pImg.BitsPerPixel == 32)
            {
                if (rgborder == IMG_RGBORDER.COLOR_BGRA || rgborder == IMG_RGBORDER.COLOR_BGR)
                {
                    skinfo.ColorType = SKColorType.Bgra8888;
                }
                else
                {
                    rc = RECERR.API_ERROR_ERR;
                    bmp = null;
                    return rc;
                }
            }
            else
            {
                rc = RECERR.API_ERROR_ERR;
                bmp = null;
                return rc;
            }

            // The native BytesPerLine is used as the row stride, so padded rows line up byte for
            // byte with the source buffer.
            bmp = new SKBitmap(skinfo, (int)pImg.BytesPerLine);
            var bmpPtr = bmp.GetPixels(out var outLength);

            unsafe
            {
                // The copy length is the bitmap's full pixel size, which is stride times height.
                // The source buffer must hold at least that many bytes.
                Buffer.MemoryCopy(pPixels.ToPointer(), bmpPtr.ToPointer(), outLength.ToInt32(), outLength.ToInt32());
            }

            return rc;
        }

        /// <summary>
        /// 获取图像数据扩展
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="hasRect">是否设置矩形</param>
        /// <param name="pSrcRect"></param>
        /// <param name="hasSize">是否设置宽高</param>
        /// <param name="pDstSize"></param>
        /// <param name="pImg"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        private static RECERR GetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg,
                                         bool hasRect, RECT pSrcRect,
                                         bool hasSize, SIZE pDstSize,
                                         out IMG_INFO pImg, out SKBitmap bmp)
        {
            bmp = null;
            IntPtr pPixels;
            IMG_LINEORDER lineorder;
            IMG_RGBORDER rgborder;
            IMG_PADDING padding;
            Boolean isConvert = true;
            pImg = new IMG_INFO();

            // The session's image format is read first, and it decides whether conversion is
            // requested.
            RECERR rc = kRecGetImgFormat(sid, out lineorder, out padding, out rgborder);

            if (rc == RECERR.REC_OK)
            {
                rc = kRecGetImgInfo(sid, hPageIn, iiImg, out pImg);
            }

            // isConvert is passed as false only for 8-bit, non-palette images when the session
            // line order is TOP_DOWN. In every other case it is true.
            if (rc == RECERR.REC_OK && pImg.BitsPerPixel == 8 && !pImg.IsPalette && lineorder == IMG_LINEORDER.TOP_DOWN)
            {
                isConvert = false;
            }

            if (rc == RECERR.REC_OK)
            {
                if (hasRect && hasSize)
                {
                    // Data is always requested as top-down, BGRA and DWORD-padded, the only
                    // layouts ConvertImg2Bitmap accepts.
                    rc = _kRecGetImgAreaEx(sid, hPageIn, iiImg,
                            ref pSrcRect, ref pDstSize, IMG_STRETCHMODE.STRETCH_DELETE,
                            IMG_LINEORDER.TOP_DOWN, IMG_RGBORDER.COLOR_BGRA, isConvert,
                            IMG_PADDING.PAD_DWORDBOUNDARY, pImg, out pPixels);
                }
                else if (hasRect)
                {
                    rc = _kRecGetImgAreaEx(sid, hPageIn, iiImg, ref pSrcRect, IntPtr.Zero,
                            IMG_STRETCHMODE.STRETCH_DELETE, IMG_LINEORDER.TOP_DOWN,
                            IMG_RGBORDER.COLOR_BGRA, isConvert, IMG_PADDING.PAD_DWORDBOUNDARY,
                            pImg, out pPixels);
                }
                else if (hasSize)
                {
                    rc = _kRecGetImgAreaEx(sid, hPageIn, iiImg, IntPtr.Zero, ref pDstSize,
                            IMG_STRETCHMODE.STRETCH_DELETE, IMG_LINEORDER.TOP_DOWN,
                            IMG_RGBORDER.COLOR_BGRA, isConvert, IMG_PADDING.PAD_DWORDBOUNDARY,
                            pImg, out pPixels);
                }
                else
                {
                    rc = _kRecGetImgAreaEx(sid, hPageIn, iiImg,
                            IntPtr.Zero, IntPtr.Zero, IMG_STRETCHMODE.STRETCH_DELETE,
                            IMG_LINEORDER.TOP_DOWN, IMG_RGBORDER.COLOR_BGRA, isConvert,
                            IMG_PADDING.PAD_DWORDBOUNDARY, pImg, out pPixels);
                }

                if (rc == RECERR.REC_OK)
                {
                    // 格式转换
                    rc = ConvertImg2Bitmap(pImg, IMG_LINEORDER.TOP_DOWN, IMG_RGBORDER.COLOR_BGRA, pPixels, out bmp);
                }

                // The native buffer is freed even when conversion fails. When conversion succeeds,
                // the bitmap already holds its own copy of the pixels.
                _kRecFree(pPixels);
            }

            return rc;
        }
        /// <summary>
        /// 获取图像数据扩展
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="pDstSize"></param>
        /// <param name="pImg"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg,
                                            RECT pSrcRect, SIZE pDstSize,
                                            out IMG_INFO pImg, out SKBitmap bmp)
        {
            return GetImgArea(sid, hPageIn, iiImg, true, pSrcRect, true, pDstSize, out pImg, out bmp);
        }
        /// <summary>
        /// 获取图像数据扩展
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="pDstSize"></param>
        /// <param name="pImg"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg,
                                            SIZE pDstSize,
                                            out IMG_INFO pImg, out SKBitmap bmp)
        {
            return GetImgArea(sid, hPageIn, iiImg, false, new RECT(), true, pDstSize, out pImg, out bmp);
        }
        /// <summary>
        /// 获取图像数据扩展
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="pImg"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg,
                                            RECT pSrcRect,
                                            out IMG_INFO pImg, out SKBitmap bmp)
        {
            return GetImgArea(sid, hPageIn, iiImg, true, pSrcRect, false, new SIZE(), out pImg, out bmp);
        }
        /// <summary>
        /// 获取图像数据扩展
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPageIn"></param>
        /// <param name="iiImg"></param>
        /// <param name="pImg"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg,
                                            out IMG_INFO pImg, out SKBitmap bmp)
        {
            return GetImgArea(sid, hPageIn, iiImg, false, new RECT(), false, new SIZE(), out pImg, out bmp);
        }

        #region Unsecure methods

        /// <summary>
        /// Creates image from the given page by cutting out the rectangle that contains 
        /// the scanned book if it is already determined for the page.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pRect"></param>
        /// <param name="imgRotation"></param>
        /// <param name="pBytes">The number of bytes of the image data.</param>
        /// <returns></returns>
        [Obsolete("Insecure for managed code. Use the more advanced kRecGetImgArea function.")]
        public static RECERR kRecStartReadImg(int sid, IntPtr hPage, IMAGEINDEX iiImg,
                                      RECT pRect, IMG_ROTATE imgRotation,
                                      out ushort pBytes)
        {
            // The rectangle is passed by reference. The overload below passes a null pointer
            // instead.
            return _kRecStartReadImg(sid, hPage, iiImg, ref pRect, imgRotation, out pBytes);
        }

        [Obsolete("Insecure for managed code. Use the more advanced kRecGetImgArea function.")]
        public static RECERR kRecStartReadImg(int sid, IntPtr hPage, IMAGEINDEX iiImg,
                                      IMG_ROTATE imgRotation,
                                      out ushort pBytes)
        {
            return _kRecStartReadImg(sid, hPage, iiImg, IntPtr.Zero, imgRotation, out pBytes);
        }

        #endregion

        #region Image operations

        /// <summary>
        /// Rotates or performs mirroring for the specified area of the scanned image
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="hasrect"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="Rotation"></param>
        /// <param name="pImg"></param>
        /// <param name="ppBitmap"></param>
        /// <returns></returns>
        private static RECERR kRecRotateImgArea(int sid, IntPtr hPage, IMAGEINDEX iiImg,
                                               Boolean hasrect, RECT pSrcRect,
                                               IMG_ROTATE Rotation,
                                               out IMG_INFO pImg, out byte[] ppBitmap)
        {
            pImg = new IMG_INFO();
            IntPtr r_ptr;

            RECERR rc = RECERR.REC_OK;

            if (hasrect)
            {
                rc = _kRecRotateImgArea(sid, hPage, iiImg, ref pSrcRect, Rotation, pImg, out r_ptr);
            }
            else
            {
                rc = _kRecRotateImgArea(sid, hPage, iiImg, IntPtr.Zero, Rotation, pImg, out r_ptr);
            }
            // As in kRecGetImgArea, a failure copies and frees nothing and gives a null array.
            if (rc != RECERR.REC_OK)
            {
                ppBitmap = null;
                return rc;
            }

            // The size is stride times height, as in kRecGetImgArea.
            var nSizeBitmap = (int)pImg.BytesPerLine * pImg.Size.cy;

            ppBitmap = new byte[nSizeBitmap];
            Marshal.Copy(r_ptr, ppBitmap, 0, nSizeBitmap);
            // The rotated data is copied out before the native buffer is released.
            _kRecFree(r_ptr);

            return rc;
        }


        /// <summary>
        /// Rotates or performs mirroring for the specified area of the scanned image
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="Rotation"></param>
        /// <param name="pImg"></param>
        /// <param name="ppBitmap"></param>
        /// <returns></returns>
        public static RECERR kRecRotateImgArea(int sid, IntPtr hPage, IMAGEINDEX iiImg,
                                               RECT pSrcRect,
                                               IMG_ROTATE Rotation,
                                               out IMG_INFO pImg, out byte[] ppBitmap)
        {
            return kRecRotateImgArea(sid, hPage, iiImg, true, pSrcRect, Rotation, out pImg, out ppBitmap);
        }

        public static RECERR kRecRotateImgArea(int sid, IntPtr hPage, IMAGEINDEX iiImg,
                                               IMG_ROTATE Rotation,
                                               out IMG_INFO pImg, out byte[] ppBitmap)
        {
            return kRecRotateImgArea(sid, hPage, iiImg, false, new RECT(), Rotation, out pImg, out ppBitmap);
        }

        /// <summary>
        /// Rotates or performs mirroring for the specified area of the scanned image
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="hasrect"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="Rotation"></param>
        /// <param name="pImg"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        private static RECERR kRecRotateImgArea(int sid, IntPtr hPage, IMAGEINDEX iiImg,
                                               Boolean hasrect, RECT pSrcRect,
                                               IMG_ROTATE Rotation,
                                               out IMG_INFO pImg, out SKBitmap bmp)
        {
            pImg = new IMG_INFO();
            IntPtr r_ptr;

            RECERR rc = RECERR.REC_OK;
            IntPtr loadHandle = IntPtr.Zero;
            bmp = null;

            if (hasrect)
            {
                rc = _kRecRotateImgArea(sid, hPage, iiImg, ref pSrcRect, Rotation, pImg, out r_ptr);
            }
            else
            {
                rc = _kRecRotateImgArea(sid, hPage, iiImg, IntPtr.Zero, Rotation, pImg, out r_ptr);
            }

            if (rc == RECERR.REC_OK)
            {
                // The rotated buffer is loaded as a temporary page. GetImgArea then reads it back,
                // so the result goes through the same BGRA or gray conversion as the other bitmap
                // readers.
                rc = kRecLoadImgM(sid, r_ptr, pImg, out loadHandle);
            }

            if (rc == RECERR.REC_OK)
            {
                // pImg is overwritten here with the info of the loaded page, which describes the
                // bitmap that is returned.
                rc = GetImgArea(sid, loadHandle, IMAGEINDEX.II_CURRENT, false, new RECT(), false, new SIZE(), out pImg, out bmp);
            }

            // The temporary page is freed through kRecFreeImg, which also drops any callbacks
            // registered for its handle. The rotated buffer is released after the page has been
            // loaded from it.
            kRecFreeImg(loadHandle);
            _kRecFree(r_ptr);

            return rc;
        }


        /// <summary>
        /// Rotates or performs mirroring for the specified area of the scanned image
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pSrcRect"></param>
        /// <param name="Rotation"></param>
        /// <param name="pImg"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static RECERR kRecRotateImgArea(int sid, IntPtr hPage, IMAGEINDEX iiImg,
                                               RECT pSrcRect,
                                               IMG_ROTATE Rotation,
                                               out IMG_INFO pImg, out SKBitmap bmp)
        {
            return kRecRotateImgArea(sid, hPage, iiImg, true, pSrcRect, Rotation, out pImg, out bmp);
        }
        public static RECERR kRecRotateImgArea(int sid, IntPtr hPage, IMAGEINDEX iiImg,
                                               IMG_ROTATE Rotation,
                                               out IMG_INFO pImg, out SKBitmap bmp)
        {
            return kRecRotateImgArea(sid, hPage, iiImg, false, new RECT(), Rotation, out pImg, out bmp);
        }

        #region Invert

        public static RECERR kRecInvertImgArea(int sid, IntPtr hPage, RECT pRect)
        {
            // The rectangle is passed by reference. The overload below passes a null pointer in
            // its place.
            return _kRecInvertImgArea(sid, hPage, ref pRect);
        }

        public static RECERR kRecInvertImgArea(int sid, IntPtr hPage)
        {
            return _kRecInvertImgArea(sid, hPage, IntPtr.Zero);
        }

        #endregion


        #region Clear Area

        /// <summary>
        /// Clear the area of the scanned image page
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="pRect"></param>
        /// <returns></returns>
        public static RECERR kRecClearImgArea(int sid, IntPtr hPage, RECT pRect)
        {
            // The rectangle is passed by reference. The overload below passes a null pointer in
            // its place.
            return _kRecClearImgArea(sid, hPage, ref pRect);
        }

        /// <summary>
        /// Clear the area of the scanned image page
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <returns></returns>
        public static RECERR kRecClearImgArea(int sid, IntPtr hPage)
        {
            return _kRecClearImgArea(sid, hPage, IntPtr.Zero);
        }

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
