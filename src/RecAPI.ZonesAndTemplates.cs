using OmniPageCSDK.ArgTypes;
using SkiaSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;

namespace OmniPageCSDK.CAPI
{
    public sealed partial class RecAPI
    {

        /// <summary>
        /// Applies a projective transformation, given by matrix coefficients, to the page image.
        /// </summary>
        /// <param name="sid">Recognition session identifier (transaction)</param>
        /// <param name="hPage">Recognized page handle</param>
        /// <param name="newsize">New size of the transformed image</param>
        /// <param name="pMatrix">Projective transformation coefficients</param>
        /// <returns></returns>
        public static RECERR kRecTransformImgByMatrix(int sid, IntPtr hPage, SIZE newsize, double[] pMatrix)
        {
            // The matrix needs at least 8 coefficients. A shorter array is rejected here before
            // any native call reads past its end.
            if (pMatrix.Length < 8) return RECERR.API_PARAMETER_ERR;
            return _kRecTransformImgByMatrix(sid, hPage, ref newsize, pMatrix);
        }

        public static RECERR kRecTransformImgByMatrix(int sid, IntPtr hPage, double[] pMatrix)
        {
            // Same 8-coefficient minimum. This overload passes IntPtr.Zero in place of a new size.
            if (pMatrix.Length < 8) return RECERR.API_PARAMETER_ERR;
            return _kRecTransformImgByMatrix(sid, hPage, IntPtr.Zero, pMatrix);
        }

        /// <summary>
        /// Applies a projective transformation, given by pairs of original and transformed points, to the page image.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="newsize"></param>
        /// <param name="pOriginal"></param>
        /// <param name="pTransformed"></param>
        /// <returns></returns>
        public static RECERR kRecTransformImgByPoints(int sid, IntPtr hPage, SIZE newsize, POINT[] pOriginal, POINT[] pTransformed)
        {
            // The two point lists are paired by index, so their lengths must match. The shared
            // length is passed as the count.
            if (pOriginal.Length != pTransformed.Length)
                return RECERR.API_PARAMETER_ERR;
            return _kRecTransformImgByPoints(sid, hPage, ref newsize, pOriginal, pTransformed, pOriginal.Length);
        }

        public static RECERR kRecTransformImgByPoints(int sid, IntPtr hPage, POINT[] pOriginal, POINT[] pTransformed)
        {
            // Same pairing rule. This overload passes IntPtr.Zero instead of a new size.
            if (pOriginal.Length != pTransformed.Length)
                return RECERR.API_PARAMETER_ERR;
            return _kRecTransformImgByPoints(sid, hPage, IntPtr.Zero, pOriginal, pTransformed, pOriginal.Length);
        }

        /// <summary>
        /// Sets the palette of the page image.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="pPal"></param>
        /// <returns></returns>
        public static RECERR kRecSetImgPalette(IntPtr hPage, byte[] pPal)
        {
            // A null palette is passed through unchanged. A non-null palette shorter than 768
            // bytes is rejected.
            if ((pPal != null) && (pPal.Length < 768)) return RECERR.API_PARAMETER_ERR;
            return _kRecSetImgPalette(hPage, pPal);
        }

        public static RECERR kRecGetImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, out byte[] pPal)
        {
            // The buffer is allocated at a fixed 768 bytes, which is the same size
            // kRecSetImgPalette requires, for the engine to fill.
            pPal = new byte[768];
            return _kRecGetImgPalette(sid, hPage, iiImg, pPal);
        }

        /// <summary>
        /// Removes lines from a region of the page image.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="pRect">Region of the page to remove lines from</param>
        /// <returns></returns>
        public static RECERR kRecLineRemoval(int sid, IntPtr hPage, RECT pRect)
        {
            return _kRecLineRemoval(sid, hPage, ref pRect);
        }

        /// <summary>
        /// Removes lines from the whole page image.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <returns></returns>
        public static RECERR kRecLineRemoval(int sid, IntPtr hPage)
        {
            // IntPtr.Zero in place of a rectangle; the overload above passes a region.
            return _kRecLineRemoval(sid, hPage, IntPtr.Zero);
        }

        /// <summary>
        /// Gets information about an image of a page.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pImg"></param>
        /// <returns></returns>
        public static RECERR kRecGetImgInfo(int sid, IntPtr hPage, IMAGEINDEX iiImg, out IMG_INFO pImg)
        {
            // The struct is allocated here and filled in place by the native call.
            pImg = new IMG_INFO();
            return _kRecGetImgInfo(sid, hPage, iiImg, pImg);
        }

        /// <summary>
        /// Gets information about a line on a page.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pLine"></param>
        /// <param name="nLine"></param>
        /// <returns></returns>
        public static RECERR kRecGetLineInfo(IntPtr hPage, IMAGEINDEX iiImg, out RLINE pLine, int nLine)
        {
            pLine = new RLINE();
            return _kRecGetLineInfo(hPage, iiImg, pLine, nLine);
        }

        /// <summary>
        /// Gets information about a frame on a page.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pFrame"></param>
        /// <param name="nFrame"></param>
        /// <returns></returns>
        public static RECERR kRecGetFrameInfo(IntPtr hPage, IMAGEINDEX iiImg, out CELL_INFO pFrame, int nFrame)
        {
            pFrame = new CELL_INFO();
            return _kRecGetFrameInfo(hPage, iiImg, pFrame, nFrame);
        }

        /// <summary>
        /// Detects the filling method of a page.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <returns></returns>
        public static RECERR kRecDetectFillingMethod(int sid, IntPtr hPage)
        {
            // The third native argument is always IntPtr.Zero from this wrapper.
            return _kRecDetectFillingMethod(sid, hPage, IntPtr.Zero);
        }

        /// <summary>
        /// Gets information about an OCR zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImage"></param>
        /// <param name="pZone"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecGetOCRZoneInfo(IntPtr hPage, IMAGEINDEX iiImage, out ZONE pZone, int nZone)
        {
            // The engine fills the marshalling form _ZONE, which is then converted to the public
            // ZONE. The conversion happens even when err reports a failure.
            _ZONE tmpZone = new _ZONE();
            RECERR err = _kRecGetOCRZoneInfo(hPage, iiImage, tmpZone, nZone);
            pZone = new ZONE(tmpZone);
            return err;
        }

        /// <summary>
        /// Gets information about a zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pZone"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecGetZoneInfo(IntPtr hPage, IMAGEINDEX iiImg, out ZONE pZone, int nZone)
        {
            _ZONE tmpZone = new _ZONE();
            // Same conversion as kRecGetOCRZoneInfo: fill a _ZONE, then build a ZONE from it.
            RECERR err = _kRecGetZoneInfo(hPage, iiImg, tmpZone, nZone);
            pZone = new ZONE(tmpZone);
            return err;
        }

        /// <summary>
        /// Resets a zone to its default values.
        /// </summary>
        /// <param name="zone"></param>
        /// <returns></returns>
        public static RECERR kRecInitZone([In, Out] ZONE zone)
        {
            // Resets every field to its default without calling the engine, so the result is
            // always REC_OK.
            zone.chk_control = (CHKCONTROL)0;
            zone.chk_fn = null;
            zone.chk_sect = null;
            zone.filter = CHR_FILTER.FILTER_DEFAULT;
            zone.fm = FILLINGMETHOD.FM_DEFAULT;
            zone.rectBBox.left = zone.rectBBox.right = zone.rectBBox.top = zone.rectBBox.bottom = 0;
            zone.rm = RECOGNITIONMODULE.RM_AUTO;
            zone.type = ZONETYPE.WT_FLOW;
            zone.userdata = 0;
            return RECERR.REC_OK;
        }

        /// <summary>
        /// Inserts a zone into the zone list of a page.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pZone"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecInsertZone(IntPtr hPage, IMAGEINDEX iiImg, [In] ZONE pZone, int nZone)
        {
            // The public ZONE is converted to its native layout before the callback is registered
            // and the zone is inserted.
            _ZONE tmpZone = new _ZONE(pZone);
            // The delegate is stored in a per-page dictionary so a managed reference to it stays
            // alive. Otherwise the garbage collector could collect it while the engine still holds
            // a pointer to it for later callbacks.
            if (tmpZone.chk_fn != null && !checkWordCallBacks.ContainsKey(hPage))
            {
                checkWordCallBacks.TryAdd(hPage, new Dictionary<CHECKWORD_CB.CallBackDelegate, bool>());
            }
            // Each delegate is recorded only once per page handle. Dictionary.Add throws on a
            // duplicate key, so this ContainsKey check must stay.
            if (tmpZone.chk_fn != null && !checkWordCallBacks[hPage].ContainsKey(tmpZone.chk_fn))
            {
                checkWordCallBacks[hPage].Add(tmpZone.chk_fn, true);
            }
            return _kRecInsertZone(hPage, iiImg, tmpZone, nZone);
        }

        /// <summary>
        /// Adds a rectangle to a zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pRect"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecAddZoneRect(IntPtr hPage, IMAGEINDEX iiImg, RECT pRect, int nZone)
        {
            return _kRecAddZoneRect(hPage, iiImg, ref pRect, nZone);
        }

        /// <summary>
        /// Subtracts a rectangle from a zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pRect"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecSubZoneRect(IntPtr hPage, IMAGEINDEX iiImg, RECT pRect, int nZone)
        {
            return _kRecSubZoneRect(hPage, iiImg, ref pRect, nZone);
        }

        /// <summary>
        /// Updates the properties of a zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pZone"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecUpdateZone(IntPtr hPage, IMAGEINDEX iiImg, [In] ZONE pZone, int nZone)
        {
            _ZONE tmpZone = new _ZONE(pZone);
            // Same registration as in kRecInsertZone: a check-word delegate reaching the engine
            // must stay referenced under its page handle.
            if (tmpZone.chk_fn != null && !checkWordCallBacks.ContainsKey(hPage))
            {
                checkWordCallBacks.TryAdd(hPage, new Dictionary<CHECKWORD_CB.CallBackDelegate, bool>());
            }
            // Skip delegates already recorded for this page, since Dictionary.Add would throw on a
            // repeat.
            if (tmpZone.chk_fn != null && !checkWordCallBacks[hPage].ContainsKey(tmpZone.chk_fn))
            {
                checkWordCallBacks[hPage].Add(tmpZone.chk_fn, true);
            }
            return _kRecUpdateZone(hPage, iiImg, tmpZone, nZone);
        }

        /// <summary>
        /// Sets the rectangles that make up the layout of a zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pRects"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecSetZoneLayout(IntPtr hPage, IMAGEINDEX iiImg, RECT[] pRects, int nZone)
        {
            // The rectangle count comes from the array length, so the array must hold exactly the
            // layout to set.
            return _kRecSetZoneLayout(hPage, iiImg, pRects, pRects.Length, nZone);
        }

        /// <summary>
        /// Gets the rectangles that make up the layout of an OCR zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="ppRects"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecGetOCRZoneLayout(IntPtr hPage, IMAGEINDEX iiImg, out RECT[] ppRects, int nZone)
        {
            int nRects = 0;
            IntPtr zonelayoutIntPtr;
            RECERR err = _kRecGetOCRZoneLayout(hPage, iiImg, out zonelayoutIntPtr, out nRects, nZone);

            // The array length follows the count the engine reports. A count of 0 yields an empty
            // array.
            ppRects = new RECT[nRects];
            // Copies nRects RECTs out of engine-owned memory into a managed array. For example,
            // 3 rectangles of 16 bytes each come to 48 bytes.
            MoveMemory(ppRects, zonelayoutIntPtr, Marshal.SizeOf(typeof(RECT)) * nRects);

            // The engine allocated the buffer, so it must go back through _kRecFree only after the
            // copy above.
            _kRecFree(zonelayoutIntPtr);
            return err;
        }

        /// <summary>
        /// Updates the properties of an OCR zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pZone"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecUpdateOCRZone(IntPtr hPage, IMAGEINDEX iiImg, [In] ZONE pZone, int nZone)
        {
            _ZONE tmpZone = new _ZONE(pZone);
            // Same registration as in kRecInsertZone, so the delegate handed to the engine is not
            // collected.
            if (tmpZone.chk_fn != null && !checkWordCallBacks.ContainsKey(hPage))
            {
                checkWordCallBacks.TryAdd(hPage, new Dictionary<CHECKWORD_CB.CallBackDelegate, bool>());
            }
            // Skip delegates already recorded for this page, since Dictionary.Add would throw on a
            // repeat.
            if (tmpZone.chk_fn != null && !checkWordCallBacks[hPage].ContainsKey(tmpZone.chk_fn))
            {
                checkWordCallBacks[hPage].Add(tmpZone.chk_fn, true);
            }
            return _kRecUpdateOCRZone(hPage, iiImg, tmpZone, nZone);
        }

        /// <summary>
        /// Locates handwriting within a rectangle of a page.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="mode"></param>
        /// <param name="UserRect"></param>
        /// <returns></returns>
        public static RECERR kRecLocateHandwriting(int sid, IntPtr hPage, LOCATEHANDWRITINGMODE mode, RECT UserRect)
        {
            return _kRecLocateHandwriting(sid, hPage, mode, ref UserRect);
        }

        /// <summary>
        /// Creates a page from the handwriting within a rectangle of a page.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="phPage"></param>
        /// <param name="mode"></param>
        /// <param name="UserRect"></param>
        /// <returns></returns>
        public static RECERR kRecCreateHandwritingPage(int sid, IntPtr hPage, out IntPtr phPage, CREATEHANDWRINGPAGEMODE mode, RECT UserRect)
        {
            return _kRecCreateHandwritingPage(sid, hPage, out phPage, mode, ref UserRect);
        }

        /// <summary>
        /// Gets the rectangles that make up the layout of a zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="ppRects"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecGetZoneLayout(IntPtr hPage, IMAGEINDEX iiImg, out RECT[] ppRects, int nZone)
        {
            int nRects = 0;
            IntPtr zonelayoutIntPtr;
            RECERR err = _kRecGetZoneLayout(hPage, iiImg, out zonelayoutIntPtr, out nRects, nZone);

            ppRects = new RECT[nRects];
            // Copies nRects RECTs out of the engine buffer before it is freed below.
            MoveMemory(ppRects, zonelayoutIntPtr, Marshal.SizeOf(typeof(RECT)) * nRects);

            // The buffer belongs to the engine and is returned with _kRecFree once copied.
            _kRecFree(zonelayoutIntPtr);
            return err;
        }

        /// <summary>
        /// Gets the outline points of a zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="ppPoints"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecGetZoneNodeArray(IntPtr hPage, IMAGEINDEX iiImg, out POINT[] ppPoints, int nZone)
        {
            int nPointNum;
            RECERR err = _kRecGetZoneNodeArray(hPage, iiImg, out var pPoints, out nPointNum, nZone);

            ppPoints = new POINT[nPointNum];
            // The byte count is the point count times Marshal.SizeOf(POINT). The managed array is
            // sized to match, so the copy stays inside it.
            MoveMemory(ppPoints, pPoints, Marshal.SizeOf(typeof(POINT)) * nPointNum);
            // The engine buffer is freed only after its points are copied into the managed array.
            _kRecFree(pPoints);

            return err;
        }

        /// <summary>
        /// Gets the outline points of an OCR zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="ppPoints"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecGetOCRZoneNodeArray(IntPtr hPage, IMAGEINDEX iiImg, out POINT[] ppPoints, int nZone)
        {
            int nPointNum;
            RECERR err = _kRecGetOCRZoneNodeArray(hPage, iiImg, out var pPoints, out nPointNum, nZone);

            ppPoints = new POINT[nPointNum];
            // Same pattern as kRecGetZoneNodeArray: copy nPointNum POINTs, then free the engine
            // buffer.
            MoveMemory(ppPoints, pPoints, Marshal.SizeOf(typeof(POINT)) * nPointNum);
            _kRecFree(pPoints);
            return err;
        }

        /// <summary>
        /// Gets the form field name of a zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="ppFormFieldName"></param>
        /// <returns></returns>
        public static RECERR kRecGetZoneFormFieldName(IntPtr hPage, int nZone, out string ppFormFieldName)
        {
            IntPtr pFormFieldName;
            RECERR err = _kRecGetZoneFormFieldName(hPage, nZone, out pFormFieldName);
            // The string is copied into managed memory before the native buffer is freed.
            // Reversing these two steps would read freed memory.
            ppFormFieldName = Marshal.PtrToStringUni(pFormFieldName);

            _kRecFree(pFormFieldName);

            return err;
        }

        /// <summary>
        /// Gets the name of a zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="ppName"></param>
        /// <returns></returns>
        public static RECERR kRecGetZoneName(IntPtr hPage, int nZone, out string ppName)
        {
            IntPtr pName;
            RECERR err = _kRecGetZoneNameW(hPage, nZone, out pName);
            // The UTF-16 name must be copied before _kRecFree releases the engine's buffer.
            ppName = Marshal.PtrToStringUni(pName);
            _kRecFree(pName);
            return err;
        }

        /// <summary>
        /// Gets the form field name of an OCR zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="ppFormFieldName"></param>
        /// <returns></returns>
        public static RECERR kRecGetOCRZoneFormFieldName(IntPtr hPage, int nZone, out string ppFormFieldName)
        {
            IntPtr pFormFieldName;
            RECERR err = _kRecGetOCRZoneFormFieldName(hPage, nZone, out pFormFieldName);

            // The managed copy is made first, then the engine's buffer is released.
            ppFormFieldName = Marshal.PtrToStringUni(pFormFieldName);

            _kRecFree(pFormFieldName);

            return err;
        }

        /// <summary>
        /// Gets the name of an OCR zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="ppName"></param>
        /// <returns></returns>
        public static RECERR kRecGetOCRZoneName(IntPtr hPage, int nZone, out string ppName)
        {
            IntPtr pName;
            RECERR err = _kRecGetOCRZoneNameW(hPage, nZone, out pName);

            // The managed copy is made first, then the engine's buffer is released.
            ppName = Marshal.PtrToStringUni(pName);
            _kRecFree(pName);

            return err;
        }

        /// <summary>
        /// Updates the rectangle of an anchor zone.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="pRect"></param>
        /// <param name="nZone"></param>
        /// <returns></returns>
        public static RECERR kRecUpdateAnchorZone(int sid, IntPtr hPage, IMAGEINDEX iiImg, RECT pRect, int nZone)
        {
            return _kRecUpdateAnchorZone(sid, hPage, iiImg, ref pRect, nZone);
        }

        /// <summary>
        /// Gets the text of an anchor zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="Text"></param>
        /// <returns></returns>
        public static RECERR kRecGetAnchorText(IntPtr hPage, int nZone, out string Text)
        {
            IntPtr pText;
            RECERR err = _kRecGetAnchorText(hPage, nZone, out pText);

            // The anchor text is copied to a managed string before the native buffer is freed.
            Text = Marshal.PtrToStringUni(pText);
            _kRecFree(pText);
            return err;
        }

        /// <summary>
        /// Gets the regular expression of an anchor zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="RegExp"></param>
        /// <returns></returns>
        public static RECERR kRecGetAnchorRegExp(IntPtr hPage, int nZone, out string RegExp)
        {
            IntPtr pRegExp;
            RECERR err = _kRecGetAnchorRegExp(hPage, nZone, out pRegExp);
            // The regular expression is copied to a managed string before the native buffer is
            // freed.
            RegExp = Marshal.PtrToStringUni(pRegExp);
            _kRecFree(pRegExp);
            return err;
        }

        /// <summary>
        /// Gets the drift of an anchor zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="nZone"></param>
        /// <param name="drift"></param>
        /// <returns></returns>
        public static RECERR kRecGetAnchorDrift(IntPtr hPage, IMAGEINDEX iiImg, int nZone, out SIZE drift)
        {
            return _kRecGetAnchorDrift(hPage, iiImg, nZone, out drift);
        }

        /// <summary>
        /// Sets the bar code types enabled for a zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="pBarEna"></param>
        /// <param name="BarBinary"></param>
        /// <returns></returns>
        public static RECERR kRecSetZoneBarTypes(IntPtr hPage, int nZone, [In] BAR_ENA[] pBarEna, Boolean BarBinary)
        {
            // The engine expects at least BOUNDARIES barcode flags. A shorter array is rejected before the
            // call.
            if (pBarEna.Length < (int)BAR_TYPE.BOUNDARIES) return RECERR.API_PARAMETER_ERR;
            return _kRecSetZoneBarTypes(hPage, nZone, pBarEna, BarBinary);
        }

        /// <summary>
        /// Gets the bar code types enabled for a zone.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="pBarEna"></param>
        /// <param name="BarBinary"></param>
        /// <param name="bZonelevel"></param>
        /// <returns></returns>
        public static RECERR kRecGetZoneBarTypes(int sid, IntPtr hPage, int nZone, out BAR_ENA[] pBarEna, out bool BarBinary, out bool bZonelevel)
        {
            // BOUNDARIES matches the minimum length accepted by kRecSetZoneBarTypes. The engine fills
            // this array in place.
            pBarEna = new BAR_ENA[(int)BAR_TYPE.BOUNDARIES];
            return _kRecGetZoneBarTypes(sid, hPage, nZone, pBarEna, out BarBinary, out bZonelevel);
        }

        /// <summary>
        /// Gets the bar code types enabled for an OCR zone.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="pBarEna"></param>
        /// <param name="BarBinary"></param>
        /// <param name="bZonelevel"></param>
        /// <returns></returns>
        public static RECERR kRecGetOCRZoneBarTypes(int sid, IntPtr hPage, int nZone, out BAR_ENA[] pBarEna, out bool BarBinary, out bool bZonelevel)
        {
            // Same fixed length of BOUNDARIES as kRecGetZoneBarTypes.
            pBarEna = new BAR_ENA[(int)BAR_TYPE.BOUNDARIES];
            return _kRecGetOCRZoneBarTypes(sid, hPage, nZone, pBarEna, out BarBinary, out bZonelevel);
        }

        /// <summary>
        /// SetZoneRefAnchors function
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="refAnchors"></param>
        /// <returns></returns>
        public static RECERR kRecSetZoneRefAnchors(IntPtr hPage, int nZone, [In]int[] refAnchors)
        {
            REF_ANCHOR_MODE mode;
            // Only counts of 0, 1, 2 or 4 map to a mode. Any other count, including 3, returns
            // API_PARAMETER_ERR.
            switch (refAnchors.Length)
            {
                case 0:
                    mode = REF_ANCHOR_MODE.REF_ANCHOR_0; break;
                case 1:
                    mode = REF_ANCHOR_MODE.REF_ANCHOR_1; break;
                case 2:
                    mode = REF_ANCHOR_MODE.REF_ANCHOR_2; break;
                case 4:
                    mode = REF_ANCHOR_MODE.REF_ANCHOR_4; break;
                default:
                    return RECERR.API_PARAMETER_ERR;
            }
            return _kRecSetZoneRefAnchors(hPage, nZone, mode, refAnchors);
        }

        /// <summary>
        /// GetZoneRefAnchors function, automatically allocates an array as per the count returned by _kRecGetZoneRefAnchors
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="refAnchors"></param>
        /// <returns></returns>
        public static RECERR kRecGetZoneRefAnchors(IntPtr hPage, int nZone, out int[] refAnchors)
        {
            refAnchors = null;
            // A buffer of 4 covers the largest mode. The mode returned by the engine decides how
            // many entries are valid.
            int[] allRefAnchors = new int[4];
            REF_ANCHOR_MODE mode;
            RECERR err = _kRecGetZoneRefAnchors(hPage, nZone, out mode, allRefAnchors);
            // On error refAnchors stays null rather than becoming an empty array.
            if (err != RECERR.REC_OK) return err;

            int modeCount, i;
            switch (mode)
            {
                case REF_ANCHOR_MODE.REF_ANCHOR_0:
                    modeCount = 0; break;
                case REF_ANCHOR_MODE.REF_ANCHOR_1:
                    modeCount = 1; break;
                case REF_ANCHOR_MODE.REF_ANCHOR_2:
                    modeCount = 2; break;
                case REF_ANCHOR_MODE.REF_ANCHOR_4:
                    modeCount = 4; break;
                default:
                    // An unrecognised mode yields an empty array while still returning REC_OK.
                    modeCount = 0; break;
            }
            refAnchors = new int[modeCount];
            // Only the first modeCount entries are copied. For example, REF_ANCHOR_2 keeps indexes
            // 0 and 1 and drops the other two.
            for (i = 0; i < modeCount; i++)
            {
                refAnchors[i] = allRefAnchors[i];
            }
            return RECERR.REC_OK;
        }

        /// <summary>
        /// Gets the value of a template attribute of a page.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static RECERR kRecGetTemplateAttribute(IntPtr hPage, string key, out string value)
        {
            IntPtr pValue;
            RECERR err = _kRecGetTemplateAttributeW(hPage, key, out pValue);
            // The value is copied before the engine's buffer is freed.
            value = Marshal.PtrToStringUni(pValue);
            _kRecFree(pValue);
            return err;
        }

        /// <summary>
        /// Gets the template attribute that follows a given key.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="prevkey"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static RECERR kRecGetNextTemplateAttribute(IntPtr hPage, string prevkey, out string key, out string value)
        {
            IntPtr pKey, pValue;
            RECERR err = _kRecGetNextTemplateAttributeW(hPage, prevkey, out pKey, out pValue);
            // Both key and value are copied to managed strings before either native buffer is
            // freed.
            key = Marshal.PtrToStringUni(pKey);
            value = Marshal.PtrToStringUni(pValue);
            _kRecFree(pKey);
            _kRecFree(pValue);
            return err;
        }

        /// <summary>
        /// Gets the value of a zone attribute.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static RECERR kRecGetZoneAttribute(IntPtr hPage, int nZone, string key, out string value)
        {
            IntPtr pValue;
            RECERR err = _kRecGetZoneAttributeW(hPage, nZone, key, out pValue);
            // The value is copied before the engine's buffer is freed.
            value = Marshal.PtrToStringUni(pValue);
            _kRecFree(pValue);
            return err;
        }

        /// <summary>
        /// Gets the value of an OCR zone attribute.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static RECERR kRecGetOCRZoneAttribute(IntPtr hPage, int nZone, string key, out string value)
        {
            IntPtr pValue;
            RECERR err = _kRecGetOCRZoneAttributeW(hPage, nZone, key, out pValue);
            // The value is copied before the engine's buffer is freed.
            value = Marshal.PtrToStringUni(pValue);
            _kRecFree(pValue);
            return err;
        }

        /// <summary>
        /// Gets the zone attribute that follows a given key.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="prevkey"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static RECERR kRecGetNextZoneAttribute(IntPtr hPage, int nZone, string prevkey, out string key, out string value)
        {
            IntPtr pKey, pValue;
            RECERR err = _kRecGetNextZoneAttributeW(hPage, nZone, prevkey, out pKey, out pValue);
            // Both strings are copied out before their native buffers are freed.
            key = Marshal.PtrToStringUni(pKey);
            value = Marshal.PtrToStringUni(pValue);
            _kRecFree(pKey);
            _kRecFree(pValue);
            return err;
        }

        /// <summary>
        /// Gets the OCR zone attribute that follows a given key.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="prevkey"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static RECERR kRecGetNextOCRZoneAttribute(IntPtr hPage, int nZone, string prevkey, out string key, out string value)
        {
            IntPtr pKey, pValue;
            RECERR err = _kRecGetNextOCRZoneAttributeW(hPage, nZone, prevkey, out pKey, out pValue);
            // Both strings are copied out before their native buffers are freed.
            key = Marshal.PtrToStringUni(pKey);
            value = Marshal.PtrToStringUni(pValue);
            _kRecFree(pKey);
            _kRecFree(pValue);
            return err;
        }

        /// <summary>
        /// Gets the recognized text of an OCR zone.
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="hPage"></param>
        /// <param name="nZone"></param>
        /// <param name="Buffer"></param>
        /// <returns></returns>
        public static RECERR kRecGetOCRZoneText(int sid, IntPtr hPage, int nZone, out string Buffer)
        {
            IntPtr pBuffer;
            int length;
            RECERR err = _kRecGetOCRZoneText(sid, hPage, nZone, out pBuffer, out length);

            // The text is read as a null-terminated UTF-16 string. The length reported by the
            // engine is not used for the copy.
            Buffer = Marshal.PtrToStringUni(pBuffer);
            _kRecFree(pBuffer);
            return err;
        }

        /// <summary>
        /// 命令模式(cmd) = LOADFORMTEMPLATELIBRARY 加载OCR模板库
        /// </summary>
        /// <param name="sid">识别进程id, 由引擎初始化生成的值</param>
        /// <param name="pTmplLib">OCR模板库文件路径名或表单匹配模板库</param>
        /// <param name="bLoadSTS">不推荐使用。保留参数，推荐设定为false.是否要加载字符统计文件</param>
        /// <param name="pphFormTmplArray">输出OCR模板句柄列表IntPtr数组， 接受返回值的指针，指向接收加载的 OCR模板句柄向量表形成的数组的变量</param>
        /// <returns></returns>
        public static RECERR kRecLoadFormTemplateLibrary(int sid, string pTmplLib, bool bLoadSTS, out IntPtr[] pphFormTmplArray)
        {
            IntPtr tmplIntPtr;
            RECERR err = _kRecLoadFormTemplateLibraryW(sid, pTmplLib, bLoadSTS, out tmplIntPtr, out var nFormTmpl);
            // On failure the out array is null, and no engine buffer is read or freed.
            if (err != RECERR.REC_OK) { pphFormTmplArray = null; return err; }

            // The engine returns a native array of handles. Each one is read at pointer-size
            // steps, so the stride follows the process bitness: 8 bytes for 64-bit, where the
            // third handle sits at offset 16.
            pphFormTmplArray = new IntPtr[nFormTmpl];
            var handleSize = Marshal.SizeOf(typeof(IntPtr));
            for (var i = 0; i < nFormTmpl; i++)
                pphFormTmplArray[i] = Marshal.ReadIntPtr(tmplIntPtr, i * handleSize);
            // Only the outer handle array is freed here. The template handles themselves stay live
            // until kRecFreeFormTemplateArray.
            _kRecFree(tmplIntPtr);
            return err;
        }

        /// <summary>
        /// Frees an array of form template handles.
        /// </summary>
        /// <param name="hFormTmplArray"></param>
        /// <returns></returns>
        public static RECERR kRecFreeFormTemplateArray([In, Out] IntPtr[] hFormTmplArray)
        {
            // The whole array length is passed as the count, so every handle in it is released
            // together.
            return _kRecFreeFormTemplateArray(hFormTmplArray, hFormTmplArray.Length, false);
        }

        /// <summary>
        /// Gets the full name, form path and page of a form template.
        /// </summary>
        /// <param name="hFormTmpl"></param>
        /// <param name="FullName"></param>
        /// <param name="FormPath"></param>
        /// <param name="FormPage"></param>
        /// <returns></returns>
        public static RECERR kRecGetFormTemplateInfo(IntPtr hFormTmpl, out string FullName, out string FormPath, out int FormPage)
        {
            IntPtr pFullName, pFormPath;
            RECERR err = _kRecGetFormTemplateInfoW(hFormTmpl, out pFullName, out pFormPath, out FormPage);
            // Both strings are copied out before their native buffers are freed.
            FullName = Marshal.PtrToStringUni(pFullName);
            FormPath = Marshal.PtrToStringUni(pFormPath);

            _kRecFree(pFullName);
            _kRecFree(pFormPath);

            return err;
        }

        /// <summary>
        /// Gets the form template name of a page.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="ppFormFieldName"></param>
        /// <returns></returns>
        public static RECERR kRecGetFormTemplateName(IntPtr hPage, out string ppFormFieldName)
        {
            IntPtr pFormFieldName;
            RECERR err = _kRecGetFormTemplateNameW(hPage, out pFormFieldName);
            // The name is copied before the engine's buffer is freed.
            ppFormFieldName = Marshal.PtrToStringUni(pFormFieldName);

            _kRecFree(pFormFieldName);

            return err;
        }

        /// <summary>
        /// Finds the form templates that match a page.
        /// </summary>
        /// <param name="sid">识别进程id, 由引擎初始化生成的值</param>
        /// <param name="hPage">OCR新映像数据句柄 pImage.createOCRPage() ,由kRecLoadPage，kArLoadPage etc加载获得的图像句柄.页面图像句柄(页面待搜寻的匹配模板)</param>
        /// <param name="hFormTmplArray">OCR模板句柄列表</param>
        /// <param name="hFormTmplCollection">表单匹配集合的句柄， 当返回的错误代码为REC_OK时，
        /// 该地址放置匹配结果(该返回句柄必须使用Ar_FreeForm 函数释放)</param>
        /// <param name="BestMatchingId">被搜索页面最优匹配的表单页面的标识符</param>
        /// <param name="Confidence">置信值（范围：[0,100]）</param>
        /// <param name="nMatching">在匹配集合中的表单页面的数量</param>
        /// <returns></returns>
        public static RECERR kRecFindFormTemplate(
           int sid, IntPtr hPage, [In] IntPtr[] hFormTmplArray, out IntPtr hFormTmplCollection,
           out IntPtr BestMatchingId, out int Confidence, out int nMatching)
        {
            // Passing null and -1, -1 selects the engine defaults for form path, first page and
            // last page, per the parameter notes of the overload below.
            return _kRecFindFormTemplateW(
                sid, hPage, hFormTmplArray, hFormTmplArray.Length,
                null, -1, -1,
                out hFormTmplCollection, out BestMatchingId,
                 out Confidence, out nMatching);
        }

        /// <summary>
        /// Finds the form templates that match a page, within a form path and page range.
        /// </summary>
        /// <param name="sid">识别进程id, 由引擎初始化生成的值</param>
        /// <param name="hPage">OCR新映像数据句柄 pImage.createOCRPage() ,由kRecLoadPage，kArLoadPage etc加载获得的图像句柄.页面图像句柄(页面待搜寻的匹配模板)</param>
        /// <param name="hFormTmplArray">OCR模板句柄列表</param>
        /// <param name="FormPath">表单根目录，包含small和big两个子目录，标识匹配模板库的根目录（默认值是NULL）</param>
        /// <param name="FirstPage">表单起始页索引（默认值是-1, 表示第一页）</param>
        /// <param name="LastPage">表单结束页索引（默认值是-1, 表示最后一页）</param>
        /// <param name="hFormTmplCollection">表单匹配集合的句柄， 当返回的错误代码为REC_OK时，
        /// 该地址放置匹配结果(该返回句柄必须使用Ar_FreeForm 函数释放)</param>
        /// <param name="BestMatchingId">被搜索页面最优匹配的表单页面的标识符</param>
        /// <param name="Confidence">置信值（范围：[0,100]）</param>
        /// <param name="nMatching">在匹配集合中的表单页面的数量</param>
        /// <returns></returns>
        public static RECERR kRecFindFormTemplate(
          int sid, IntPtr hPage, [In] IntPtr[] hFormTmplArray, string FormPath, int FirstPage, int LastPage,
          out IntPtr hFormTmplCollection, out IntPtr BestMatchingId,
          out int Confidence, out int nMatching)
        {
            return _kRecFindFormTemplateW(
                sid, hPage, hFormTmplArray, hFormTmplArray.Length,
                FormPath, FirstPage, LastPage,
                out hFormTmplCollection, out BestMatchingId,
                 out Confidence, out nMatching);
        }

        /// <summary>
        /// Gets the information text of a form template match result.
        /// </summary>
        /// <param name="hFormTmplCollection"></param>
        /// <param name="pInfo"></param>
        /// <returns></returns>
        public static RECERR kRecGetFindFormTemplateInfo(IntPtr hFormTmplCollection, out string pInfo)
        {
            IntPtr info;
            RECERR err = _kRecGetFindFormTemplateInfoW(hFormTmplCollection, out info);

            // The info text is copied before the native buffer is freed.
            pInfo = Marshal.PtrToStringUni(info);

            _kRecFree(info);
            return err;
        }

        /// <summary>
        /// Gets the full name, form path, page and page count of a matching form.
        /// </summary>
        /// <param name="MatchId"></param>
        /// <param name="FullName"></param>
        /// <param name="FormPath"></param>
        /// <param name="FormPage"></param>
        /// <param name="PageCount"></param>
        /// <returns></returns>
        public static RECERR kRecGetMatchingInfo(IntPtr MatchId, out string FullName, out string FormPath, out int FormPage, out int PageCount)
        {
            IntPtr fullName, formPath;
            RECERR err = _kRecGetMatchingInfoW(MatchId, out fullName, out formPath, out FormPage, out PageCount);

            FullName = Marshal.PtrToStringUni(fullName);
            FormPath = Marshal.PtrToStringUni(formPath);

            _kRecFree(fullName);
            _kRecFree(formPath);
            return err;
        }

        /// <summary>
        /// Gets the full name, form path and page of a matching form.
        /// </summary>
        /// <param name="MatchId"></param>
        /// <param name="FullName"></param>
        /// <param name="FormPath"></param>
        /// <param name="FormPage"></param>
        /// <returns></returns>
        public static RECERR kRecGetMatchingInfo(IntPtr MatchId, out string FullName, out string FormPath, out int FormPage)
        {
            IntPtr fullName, formPath;
            // IntPtr.Zero for the page count tells the engine that output is not wanted.
            RECERR err = _kRecGetMatchingInfoW(MatchId, out fullName, out formPath, out FormPage, IntPtr.Zero);

            FullName = Marshal.PtrToStringUni(fullName);
            FormPath = Marshal.PtrToStringUni(formPath);

            _kRecFree(fullName);
            _kRecFree(formPath);
            return err;
        }

        /// <summary>
        /// Gets the full name of a matching form.
        /// </summary>
        /// <param name="MatchId"></param>
        /// <param name="FullName"></param>
        /// <returns></returns>
        public static RECERR kRecGetMatchingInfo(IntPtr MatchId, out string FullName)
        {
            IntPtr fullName;
            // Only the full name is requested. The other outputs are passed as IntPtr.Zero.
            RECERR err = _kRecGetMatchingInfoW(MatchId, out fullName, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

            FullName = Marshal.PtrToStringUni(fullName);

            _kRecFree(fullName);
            return err;
        }

        /// <summary>
        /// Sets information about the comb cells of a zone.
        /// </summary>
        /// <param name="hPage"></param>
        /// <param name="iiImg"></param>
        /// <param name="xZone"></param>
        /// <param name="pCells"></param>
        /// <returns></returns>
        public static RECERR kRecSetCombCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, COMB_CELL_INFO[] pCells)
        {
            IntPtr unmanagedArray = IntPtr.Zero;
            RECERR err = RECERR.REC_OK;
            int nCells = 0;

            try
            {
                // A null array sends IntPtr.Zero with a count of 0 to the engine. An empty array
                // still allocates a zero-length block and passes 0.
                if (pCells != null)
                {
                    // The native side takes one contiguous block of structs. Each element is
                    // written at a fixed stride of Marshal.SizeOf(COMB_CELL_INFO). For example, 3
                    // cells with a 20-byte struct need 60 bytes.
                    unmanagedArray = Marshal.AllocHGlobal(pCells.Length * Marshal.SizeOf(typeof(COMB_CELL_INFO)));
                    IntPtr TmpAddr = unmanagedArray;
                    for (int i = 0; i < pCells.Length; i++)
                    {
                        // fDeleteOld is false because the block is fresh from AllocHGlobal and
                        // holds no earlier structure to release.
                        Marshal.StructureToPtr(pCells[i], TmpAddr, false);
                        // The pointer is advanced through a long so the addition does not overflow
                        // on 64-bit addresses.
                        TmpAddr = (IntPtr)((long)TmpAddr + Marshal.SizeOf(typeof(COMB_CELL_INFO)));
                    }
                    nCells = pCells.Length;
                }
                err = _kRecSetCombCells(hPage, iiImg, xZone, unmanagedArray, nCells);
            }
            catch (Exception) { err = RECERR.API_ERROR_ERR; }
            finally
            {
                // The unmanaged block is released in all cases, whether or not the native call
                // succeeds. The engine is given only a borrowed pointer for the duration of the
                // call.
                if (unmanagedArray != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(unmanagedArray);
                }
            }
            return err;
        }
    }
}
