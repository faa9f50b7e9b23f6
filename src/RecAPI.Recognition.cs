using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Runtime.InteropServices;

using OmniPageCSDK.ArgTypes;

namespace OmniPageCSDK.CAPI
{
    /// <summary>
    /// This class is the wrapper of native dll: OmniPageCSDK.dll.
    /// The dll calling relationship is as follows:
    /// 
    ///          [.NET application]
    ///          /                \
    ///  OmniPageCSDK.NET          \
    ///          \                 /
    ///        OmniPageCSDK.CAPI.NET
    ///                 \
    ///          OmniPageCSDK.DLL
    /// 
    /// You need to change the path of the native dlls declared by DllImport in RecAPI.Imports.cs,
    /// which shall be adapted to the different dependency of .NET applications,
    /// because .NET application will NOT ONLY search the path by LoadLibrary(). Normally, you will 
    /// copy the dependency DLLs into the current executable directory, that's easy.
    /// </summary>
    public sealed partial class RecAPI
    {
        #region === Interpretation of C API ===

        #region Class with virtual methods

        #endregion

        #region static (C#)

        #endregion

        #region === API Support ===
        #endregion class - API

        #endregion
        #region Interpretation: "General API"

        #region Class with virtual methods

        #endregion

        #region static (C#)

        #region Public API

        /// <summary>
        /// Gets information about a combo cell.
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="iiImg">Select the recognized image.</param>
        /// <param name="xZone">Index of the zone.</param>
        /// <param name="pCells">Pointer to an array of OmniPageCSDK.ArgTypes.COMB_CELL_INFO structures that receives information about the combo cell.</param>
        /// <param name="pnCells">Receives the number of cells stored into pCells array.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetCombCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, out COMB_CELL_INFO[] pCells, out int pnCells)
        {
            int n = 0;
            pCells = null;
            pnCells = 0;

            IntPtr ptr;
            RECERR ret = _kRecGetCombCells(hPage, iiImg, xZone, out ptr, out n);


            // With no cells, pCells stays null, pnCells stays 0, and the returned pointer is not
            // passed to _kRecFree.
            if (n > 0)
            {
                pCells = new COMB_CELL_INFO[n];
                IntPtr ptrAddress = ptr;
                for (int i = 0; i < n; i++)
                {
                    pCells[i] = new COMB_CELL_INFO();
                    Marshal.PtrToStructure(ptrAddress, pCells[i]);
                    // The pointer advances by the marshalled size of one structure. For example,
                    // with a 20-byte COMB_CELL_INFO, cell 3 starts at byte offset 60.
                    ptrAddress = ptrAddress + Marshal.SizeOf(typeof(COMB_CELL_INFO)); //next
                }
                pnCells = n;

                // The native array is freed only after every element has been copied into managed
                // objects.
                _kRecFree(ptr); //Release for general
            }

            return ret;
        }
        
        /// <summary>
        /// Clears the user state from a zone
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="nZone">Zone index</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecClearUserZoneFTEState(IntPtr hPage, int nZone)
        {
            // Clearing the user state means setting the zone back to FTE_ZONE_OK.
            return _kRecSetUserZoneFTEState(hPage, nZone, FTE_ZONE_STATE.FTE_ZONE_OK);
        }

        /// <summary>
        /// Provide the form recognition state (matched or not) and other detailed info that was extracted as a result of form recognizition.
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="xZone">Index of a zone.</param>
        /// <param name="pInfo">Pointer to an OmniPageCSDK.ArgTypes.FORMRECOGNITIONSTATE structure that receives information about the form state.</param>
        /// <param name="pNumModChar">Amount of received modified characters.</param>
        /// <param name="ppDataRuleName">Name of the data rule.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetOCRZoneFormRecognitionState(IntPtr hPage, int xZone, out FORMRECOGNITIONSTATE pInfo, out int pNumModChar, out string ppDataRuleName)
        {
            IntPtr p = IntPtr.Zero;
            RECERR ret = _kRecGetOCRZoneFormRecognitionState(hPage, xZone, out pInfo, out pNumModChar, out p);
            // A zero pointer yields a null string, which happens when the engine reports no data
            // rule name.
            ppDataRuleName = Marshal.PtrToStringUni(p);
            _kRecFree(p);//Release by general

            return ret;
        }
        /// <summary>
        /// Provide the form recognition state (matched or not) and other detailed info that was extracted as a result of form recognizition.
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="xZone">Index of a zone.</param>
        /// <param name="pInfo">Pointer to an OmniPageCSDK.ArgTypes.FORMRECOGNITIONSTATE structure that receives information about the form state.</param>
        /// <param name="pNumModChar">Amount of received modified characters.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetOCRZoneFormRecognitionState(IntPtr hPage, int xZone, out FORMRECOGNITIONSTATE pInfo, out int pNumModChar)
        {
            // IntPtr.Zero tells the native side that the data rule name is not requested, so there
            // is nothing to free.
            return _kRecGetOCRZoneFormRecognitionState(hPage, xZone, out pInfo, out pNumModChar, IntPtr.Zero);
        }
        /// <summary>
        /// Provide the form recognition state (matched or not) and other detailed info that was extracted as a result of form recognizition.
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="xZone">Index of a zone.</param>
        /// <param name="pInfo">Pointer to an OmniPageCSDK.ArgTypes.FORMRECOGNITIONSTATE structure that receives information about the form state.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetOCRZoneFormRecognitionState(IntPtr hPage, int xZone, out FORMRECOGNITIONSTATE pInfo)
        {
            // Both optional outputs are passed as zero, so only the state structure is filled.
            return _kRecGetOCRZoneFormRecognitionState(hPage, xZone, out pInfo, IntPtr.Zero, IntPtr.Zero);
        }


        /// <summary>
        /// Gets the error string of the current thread.
        /// </summary>
        /// <param name="ErrExt">Returns the additional error code received during the recognition process.</param>
        /// <param name="ErrStr">Returns the readable error string.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetLastError(out int ErrExt, out string ErrStr)
        {
            IntPtr p;
            RECERR ret = _kRecGetLastErrorExW(out ErrExt, out p, IntPtr.Zero);
            ErrStr = Marshal.PtrToStringUni(p);
            _kRecFree(p);//Release by general
            return ret;
        }
        /// <summary>
        /// Gets the error string of the current thread.
        /// </summary>
        /// <param name="ErrXml">The optional XML description of the error.
        /// <para>The XML description is required by OPT to localize XMLMessage.xml
        /// , which is the XML format of the error.</para></param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetLastError(out int ErrExt, out string ErrStr, out string ErrXml)
        {
            IntPtr p, pXml;
            RECERR ret = _kRecGetLastErrorExW(out ErrExt, out p, out pXml);
            // Both strings are converted before either buffer is freed.
            ErrStr = Marshal.PtrToStringUni(p);//as same as above
            ErrXml = Marshal.PtrToStringUni(pXml);//as same as above
            _kRecFree(p); _kRecFree(pXml); //Release by general
            return ret;
        }

        /// <summary>
        /// Gets the error string of the current thread.
        /// </summary>
        /// <param name="ErrStr">Returns the readable error string.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetLastError(out string ErrStr)
        {
            IntPtr p;
            // Passing zero for a slot means that part of the error is not requested.
            RECERR ret = _kRecGetLastErrorExW(IntPtr.Zero/*NULL*/, out p, IntPtr.Zero/*NULL*/);
            ErrStr = Marshal.PtrToStringUni(p);//as same as above
            _kRecFree(p);//Release by general
            return ret;
        }
        /// <summary>
        /// Gets the error string of the current thread.
        /// </summary>
        /// <param name="ErrExt">Returns the additional error code received during the recognition process (if any).</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetLastError(out int ErrExt)
        {
            return _kRecGetLastErrorExW(out ErrExt, IntPtr.Zero/*NULL*/, IntPtr.Zero/*NULL*/);
        }
        /// <summary>
        /// Gets the error code of the current thread.
        /// </summary>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetLastError(/*void*/)
        {
            return _kRecGetLastErrorExW(IntPtr.Zero/*NULL*/, IntPtr.Zero/*NULL*/, IntPtr.Zero/*NULL*/);
        }

        /// <summary>
        /// Gets the error string of the current thread.
        /// </summary>
        /// <param name="ErrXml">The optional XML description of the error.
        /// <para>The XML description is required by OPT to localize XMLMessage.xml
        /// , which is the XML format of the error.</para></param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetLastErrorEx(out string ErrXml)
        {
            IntPtr pXml;
            RECERR ret = _kRecGetLastErrorExW(IntPtr.Zero/*NULL*/, IntPtr.Zero/*NULL*/, out pXml);
            ErrXml = Marshal.PtrToStringUni(pXml);//as same as above
            _kRecFree(pXml);//Release by general
            return ret;
        }

        /// <summary>
        /// Convert a return code to error info.
        /// </summary>
        /// <remarks>Typically this function can be used to find the return type of a return code.</remarks>
        /// <param name="re">The return code being evaluated.</param>
        /// <param name="pErrSym">A character pointer to receive representation. This char string will not be released, don't call free any longer. This is different from other C API calling.</param>
        /// <returns>Returns the information about the return code.</returns>
        public static RETCODEINFO kRecGetErrorInfo(RECERR re, out string pErrSym)
        {
            IntPtr p;
            RETCODEINFO ret = _kRecGetErrorInfo(re, out p);
            // This string belongs to the engine and is not freed here, unlike the other error
            // getters in this class.
            pErrSym = Marshal.PtrToStringAnsi(p);
            return ret;
        }
        /// <summary>
        /// Retrieves the UI text for an error string.
        /// You can allocate a string for use as a error text my using this function to determine the length of the text.
        /// </summary>
        /// <param name="errCode">Represents the error code that may have resulted from a previous function call.</param>
        /// <param name="errLong">This value is provided to convert the ERR_FAIL general purpose error to an error with a meaning.</param>
        /// <param name="errStr">Represents the error string that may have resulted from a previous function call, such as RecOTCreateDocFromFile.Used in the event a returnType of ERR_FAIL is returned in errorCode.</param>
        /// <param name="errUIText">The text to be evaluated.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetErrorUIText(RECERR errCode, int errLong, string errStr, out string errUIText)
        {
            int n = 0;
            // The first call passes no buffer and only reports the required length in n. The
            // second call fills a buffer of that capacity.
            _kRecGetErrorUIText(errCode, errLong, errStr, null, ref n);
            StringBuilder sb = new StringBuilder(n);
            RECERR ret = _kRecGetErrorUIText(errCode, errLong, errStr, sb, ref n);

            //Delete '\0' at end avoiding UI messy code.
            if (sb.Length > 0 && sb[sb.Length - 1] == 0) sb.Length--;

            errUIText = sb.ToString();
            return ret;
        }

        #endregion

        #region Private Helper API

        #endregion

        #endregion


        #endregion

        #region Interpretation: "Document manager"

        /// <summary>
        /// Gets information about a cell and screen location of the cell divider lines.
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="iiImg">Select the recognized image.</param>
        /// <param name="xZone">Index of the zone.</param>
        /// <param name="CellIndex">Zero-based index of the cell for which to get information.</param>
        /// <param name="pCellInfo">Pointer to an OmniPageCSDK.ArgTypes.CELL_INFO structure to receive the information about the cell.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetCellInfo(IntPtr hPage, IMAGEINDEX iiImg, int xZone, int CellIndex, out CELL_INFO pCellInfo)
        {
            // The instance is created here so that the native call can fill it.
            pCellInfo = new CELL_INFO();

            return _kRecGetCellInfo(hPage, iiImg, xZone, CellIndex, pCellInfo);
        }
        /// <summary>
        /// Splits a cell in two cells.
        /// <para>The splitting line must cross only one cell.</para>
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="iiImg">Select the recognized image.</param>
        /// <param name="xZone">Index of the zone.</param>
        /// <param name="bVertical">Select the orientation of the splitting line. Use TRUE for a roughly vertical line, FALSE for a roughly horizontal line.</param>
        /// <param name="pRect">Pointer to an OmniPageCSDK.ArgTypes.RECT structure that specifies the bounding rectangle of the splitting line. If you don't use this parameter, use the null value.</param>
        /// <param name="Position">Position (in pixels) of the splitting line inside the bounding rectangle.</param>
        /// <param name="LineWidth">Line width in pixels of the splitting line. Specify this parameter only if the point specified by Position is outside an existing cell.</param>
        /// <param name="LineStyle">Style of the splitting line. Selects either single line or double line. Specify this parameter only if the point specified by Position is outside an existing cell.</param>
        /// <param name="lineColor">Color of the splitting line. Color is any DWORD value packed as BGR (Red+Green*256+Blue*65536), because API will convert to RGB as ziped. Specify this parameter only if the point specified by Position is outside an existing cell.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecSplitCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, [MarshalAs(UnmanagedType.Bool)] bool bVertical, RECT pRect, POINT Position, int LineWidth, RLSTYLE LineStyle, int lineColor)
        {
            return _kRecSplitCells(hPage, iiImg, xZone, bVertical, ref pRect, Position, LineWidth, LineStyle, lineColor);
        }
        /// <summary>
        /// Merges a rectangle of cells, so that the selected cells form one cell.
        /// <para>The cells must form a rectangle, so it's necessary to split cells before merging if this is not the case.</para>
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="iiImg">Select the recognized image.</param>
        /// <param name="xZone">Index of the zone.</param>
        /// <param name="pRect">Pointer to an OmniPageCSDK.ArgTypes.RECT structure that specifies the bounding rectangle to merge.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecMergeCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, RECT pRect)
        {
            return _kRecMergeCells(hPage, iiImg, xZone, ref pRect);
        }
        /// <summary>
        /// Gets the name of a cell.
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="xZone">Index of the zone.</param>
        /// <param name="cellIndex">Cell index.</param>
        /// <param name="name">Output for cell name.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetCellName(IntPtr hPage, int xZone, int cellIndex /*in cell indexer*/, out string name)
        {
            IntPtr p = IntPtr.Zero;
            RECERR ret = _kRecGetCellName(
                hPage, /*[in] */
                xZone, /*[in] */
                cellIndex, /*[in] cell indexer*/
                out p  /*[out]*/
                );

            // The name buffer is not passed to _kRecFree, because the native side keeps ownership
            // of it.
            name = Marshal.PtrToStringUni(p);
            //Note: kRecGetCellName()'s Implementation is that output data was handled by global, we don't be hold it tightly.

            return ret;
        }
        /// <summary>
        /// Gets the name of a OCR cell.
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="xZone">Index of the zone.</param>
        /// <param name="cellIndex">Cell index.</param>
        /// <param name="name">Output for cell name.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetOCRCellName(IntPtr hPage, int xZone, int cellIndex /*in cell indexer*/, out string name)
        {
            IntPtr p = IntPtr.Zero;
            RECERR ret = _kRecGetOCRCellName(
                hPage, /*[in] */
                xZone, /*[in] */
                cellIndex, /*[in] cell indexer*/
                out p  /*[out]*/
                );

            // As with kRecGetCellName, the returned buffer is converted but not freed here.
            name = Marshal.PtrToStringUni(p);

            return ret;
        }
        /// <summary>
        /// Gets the recognized text of a specified cell in a table zone.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="nZone">Index of the zone containing the cell.</param>
        /// <param name="nCell">Index of the cell.</param>
        /// <param name="cellText">Pointer to the buffer that will receive recognized text. This text will be without special spaces, eg, \ T, \ N, etc. Also XXX F or the preceding S is not included </param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetOCRTableCellText(
            int sid,
            IntPtr hPage, /*[in]  Page handle obtained using RecCreatePageHandle API                */
            int nZone, /*[in]   Zone index                                                         */
            int nCell, /*[in]   Cell index                                                         */
            out string cellText/*[out]  Upon return, contains the pointer to cellText buffer        */

            )
        {
            IntPtr ptr = IntPtr.Zero;
            int textSize = 0;
            RECERR ret = _kRecGetOCRTableCellText(
                sid, /*[in]  */
                hPage,/*[in]  */
                nZone,/*[in]  */
                nCell,/*[in]  */
                out ptr,/*[out] */
                out textSize/*[out] */
                );

            // The text is copied into a managed string before the native buffer is released.
            cellText = Marshal.PtrToStringUni(ptr);
            _kRecFree(ptr);

            return ret;
        }
        /// <summary>
        /// Sets information about many cells and redraws the zone.
        /// <para>This function changes the cell type to Text to every cell. It also deletes any saved recognized data and column information previously associated with the cells (see RecDeleteOCRText and RecSetColumnInfo)</para>
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="iiImg">Select the recognized image.</param>
        /// <param name="xZone">Index of the zone.</param>
        /// <param name="pCells">Array of OmniPageCSDK.ArgTypes.CELL_INFO structures that specify the new information for the cells.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecSetCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, CELL_INFO[] pCells)
        {
            // Each public CELL_INFO is converted to its internal layout, because the native call
            // takes a contiguous array of CELL_INFO_Internal.
            CELL_INFO_Internal[] cells = new CELL_INFO_Internal[pCells.Length];
            for (int i = 0; i < pCells.Length; i++)
            {
                cells[i] = new CELL_INFO_Internal(pCells[i]);
            }

            // The array length is passed explicitly, so the native side reads exactly that many
            // cells.
            return _kRecSetCells(hPage, iiImg, xZone, cells, cells.Length);
        }
        /// <summary>
        /// Gets the locations of the horizontal splitters within a zone.
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="iiImg">Select the recognized image.</param>
        /// <param name="xZone">Index of the zone.</param>
        /// <param name="splitters">An array contains the locations of the horizontal splitters within the zone.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetHSplitters(IntPtr hPage, IMAGEINDEX iiImg, int xZone, out int[] splitters)
        {
            IntPtr p;
            int nSplitters = 0;
            RECERR ret = _kRecGetHSplitters(hPage, iiImg, xZone, out p, out nSplitters);

            // With zero splitters the result is an empty array rather than null, and nothing is
            // freed.
            splitters = new int[nSplitters];
            if (nSplitters > 0)
            {
                // Marshal.Copy reads nSplitters 32-bit values, 4 bytes each. For example, 5
                // splitters read 20 bytes.
                Marshal.Copy(p, splitters, 0, nSplitters);
                _kRecFree(p);
            }

            return ret;
        }
        /// <summary>
        /// Gets the locations of the vertical splitters within a zone.
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="iiImg">Select the recognized image.</param>
        /// <param name="xZone">Index of the zone.</param>
        /// <param name="splitters">An array contains the locations of the vertical splitters within the zone.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetVSplitters(IntPtr hPage, IMAGEINDEX iiImg, int xZone, out int[] splitters)
        {
            IntPtr p;
            int nSplitters = 0;
            RECERR ret = _kRecGetVSplitters(hPage, iiImg, xZone, out p, out nSplitters);

            splitters = new int[nSplitters];
            if (nSplitters > 0)
            {
                Marshal.Copy(p, splitters, 0, nSplitters);
                _kRecFree(p);
            }

            return ret;
        }

        #endregion Interpretation - "Document manager"

        #region Interpretation - "LowLevelAPI"

        #region Class with virtual methods

        #endregion

        #region static (C#)
        #region Helper API
        
        /// <summary>
        /// Recognizes a page and all zones on it.
        /// </summary>
        /// <remarks>
        /// This function falls into OCR stage only. If needing a valid output document, could respectively call RecPrepareForProcess and RecGetPageEx prior to this API.
        /// </remarks>
        /// <param name="sid">Task identifier.</param>
        /// <param name="hPage">Handle of the page.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecRecognize(int sid, IntPtr hPage)
        {
            // A null string selects the default behaviour of the three-argument overload.
            return kRecRecognize(sid, hPage, (string)null);
        }
        #endregion Helper API

        #region Public API


        /// <summary>
        /// Gets the letter strength (bitmap) of all elemental images in an image on a page.
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="iiImage">Select the working image.</param>
        /// <param name="ppLetter">Pointer to an array of OmniPageCSDK.ArgTypes.LETTER structures that receives information about the letters.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetLetters(IntPtr hPage, IMAGEINDEX iiImage, out LETTER[] ppLetter)
        {
            int letterCount = 0;

            IntPtr ptr;
            RECERR ret = _kRecGetLetters(hPage, iiImage, out ptr, out letterCount);

            // A zero count produces an empty array, and the loop is skipped.
            ppLetter = new LETTER[letterCount];
            IntPtr ptrAddress = ptr;
            for (int i = 0; i < letterCount; i++)
            {
                ppLetter[i] = new LETTER();
                Marshal.PtrToStructure(ptrAddress, ppLetter[i]);
                ptrAddress = ptrAddress + Marshal.SizeOf(typeof(LETTER)); //next
            }

            // The native buffer is released here whatever the count, after the loop has copied
            // every element.
            _kRecFree(ptr);
            
            return ret;
        }
        /// <summary>
        /// Sets the letter strength (bitmap) of all elemental images in an image on a page.
        /// <para>This function API not only changes the user input to recognized image but also marks the image as self-processed.</para>
        /// </summary>
        /// <param name="towhere">Points to a LETTERSTRENGTH enum member that specifies where to store the new letters, in raw (original) or recognized (formatted) space.</param>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="iiImg">Select the working image.</param>
        /// <param name="lpLetter">Pointer to an array of LETTER structures.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecSetLetters(LETTERSTRENGTH towhere, IntPtr hPage, IMAGEINDEX iiImg, LETTER[] lpLetter)
        {
            IntPtr ptr = IntPtr.Zero;

            RECERR ret = RECERR.REC_OK;
            try
            {
                if (lpLetter != null)
                {
                    // One block holds all letters back to back. For example, 100 letters of 16
                    // bytes each need 1600 bytes.
                    ptr = Marshal.AllocHGlobal(lpLetter.Length * Marshal.SizeOf(typeof(LETTER)));

                    IntPtr ptrAddress = ptr;
                    for (int i = 0; i < lpLetter.Length; i++)
                    {
                        // fDeleteOld is false because the block is freshly allocated and holds no
                        // earlier structure to release.
                        Marshal.StructureToPtr(lpLetter[i], ptrAddress, false);
                        ptrAddress = ptrAddress + Marshal.SizeOf(typeof(LETTER)); //next
                    }

                    ret = _kRecSetLetters(towhere, hPage, iiImg, ptr, lpLetter.Length);
                }
                else
                {
                    // A null array is forwarded as a zero pointer with a count of 0.
                    ret = _kRecSetLetters(towhere, hPage, iiImg, IntPtr.Zero, 0);
                }
            }
            catch (System.Exception)
            {
                ret = RECERR.API_ERROR_ERR;
            }
            finally
            {
                // The unmanaged block is freed on every path, including after an exception.
                if (ptr != IntPtr.Zero) Marshal.FreeHGlobal(ptr);
            }

            return ret;
        }
        #region === [ Multi Page Web Publication ] ===
        /// <summary>
        /// Gets a local palette for all letter bitmaps on a page.
        /// </summary>
        /// <param name="hPage">Handle of the page.</param>
        /// <param name="ppColours">Handle to an array of 32-bit integers that receives the RGB values of the letter palette. Here a value of 0 is treated as black, and -1 (all bits on) as white. See the note after this table for additional information about the letter palette.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetLetterPalette(IntPtr hPage, out UInt32[] ppColours)
        {
            IntPtr p;
            int nColours = 0;
            RECERR ret = _kRecGetLetterPalette(hPage, out p, out nColours);

            ppColours = new UInt32[nColours];
            // The byte count is 4 per colour. For example, 16 colours copy 64 bytes.
            MoveMemory(ppColours, p, Marshal.SizeOf(typeof(UInt32)) * nColours);
            _kRecFree(p);

            return ret;
        }
        #endregion === Multi Page Web Publication ] ===

        /// <summary>
        /// Converts the document in memory as KREC API to text file.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="ahPage">Pointer to an array of page handles to export. The last entry shall contain a null value as a terminator.</param>
        /// <param name="pFilename">Name of the output TXT file</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecConvert2DTXT(Int32 sid, IntPtr[] ahPage, String pFilename)
        {
            // The whole array length is passed as the count, so a null terminator placed in the
            // array is counted too.
            return _kRecConvert2DTXT(sid, ahPage, ahPage.Length, pFilename);
        }
        /// <summary>
        /// Converts the document in memory as KREC API to text file.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="ahPage">A page handle to export.</param>
        /// <param name="pFilename">Name of the output TXT file</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecConvert2DTXT(Int32 sid, IntPtr ahPage, String pFilename)
        {
            // A single handle is wrapped in a one-element array, and the count 1 is passed
            // explicitly with no terminator.
            return _kRecConvert2DTXT(sid, new IntPtr[] { ahPage }, 1, pFilename);
        }
        /// <summary>
        /// Converts the document in memory as KREC API to text file.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="ahPage">Pointer to an NULL-terminated list of handles to previously imported pages.</param>
        /// <param name="iiImg">Select the working image.</param>
        /// <param name="pFilename">Name of the output TXT file</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecConvert2DTXTEx(Int32 sid, IntPtr[] ahPage, IMAGEINDEX iiImg, String pFilename)
        {
            return _kRecConvert2DTXTEx(sid, ahPage, ahPage.Length, iiImg, pFilename);
        }
        /// <summary>
        /// Converts the document in memory as KREC API to text file.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="ahPage">A page handle to export.</param>
        /// <param name="iiImg">Select the working image.</param>
        /// <param name="pFilename">Name of the output TXT file</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecConvert2DTXTEx(Int32 sid, IntPtr ahPage, IMAGEINDEX iiImg, String pFilename)
        {
            return _kRecConvert2DTXTEx(sid, new IntPtr[] { ahPage }, 1, iiImg, pFilename); 
        }

        /// <summary>
        /// Gets the character choice string of all letters on a page.
        /// </summary>
        /// <param name="hPage">Handle to a page object retrieved from useful APIs, such as kRecGetPage.</param>
        /// <param name="ppChoices">Pointer to a NULL-terminated array of OmniPageCSDK.ArgTypes.WCHAR values, ordered from left to right, top to bottom, by line. The array contains the character choices as recognized by the OCR engine. The memory for this array is allocated and managed by Recognition technology, so the application should  not attempt to re-allocate or deallocate the memory. Call kRecFreePageStr to release this array.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetChoiceStr(IntPtr hPage, out char[] ppChoices)
        {
            int n = 0;

            IntPtr ptr;
            RECERR ret = _kRecGetChoiceStr(hPage, out ptr, out n);
            if (n != 0)
            {

                // n is the number of UTF-16 characters to copy. When n is 0, ppChoices is null
                // rather than an empty array.
                ppChoices = new char[n];
                Marshal.Copy(ptr, ppChoices, 0, n);
                _kRecFree(ptr);

                return ret;
            }
            else
            {
                ppChoices = null;
                return ret;
            }
        }
        
        /// <summary>
        /// Gets the suggestion string of all letters on a page.
        /// </summary>
        /// <param name="hPage">Handle of a page.</param>
        /// <param name="ppSuggestions">Pointer to a NULL-terminated array of OmniPageCSDK.ArgTypes.WCHAR values, ordered from left to right, top to bottom, by line. The array contains the recognition suggestions as recognized by the OCR engine. Note that the memory for this array is allocated and managed by Recognition technology, so the application should not attempt to re-allocate or deallocate the memory. Call kRecFreePageStr to release this memory.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetSuggestionStr(IntPtr hPage, out char[] ppSuggestions)
        {
            int n = 0;

            IntPtr ptr;
            RECERR ret = _kRecGetSuggestionStr(hPage, out ptr, out n);
            if (n != 0)
            {
                // Same rule as for choices: the array is null when the count is 0, and the buffer
                // is freed only when characters were copied.
                ppSuggestions = new char[n];
                Marshal.Copy(ptr, ppSuggestions, 0, n);
                _kRecFree(ptr);

                return ret;
            }
            else
            {
                ppSuggestions = null;
                return ret;
            }
        }
        
        /// <summary>
        /// Gets the font face string of letters on a page.
        /// </summary>
        /// <param name="hPage">Handle to a page object retrieved from useful APIs, such as kRecGetPage.</param>
        /// <param name="ppFontFaces">Handle to a NULL-terminated array of char values, ordered from left to right, top to bottom, by line. The array contains the font analysis as assigned by the recognition module for each recognized character. The memory for this array is allocated and managed by Recognition technology, so the application should not attempt to re-allocate or deallocate the memory. Call kRecFreePageStr to release this memory.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetFontFaceStr(IntPtr hPage, out char[] ppFontFaces)
        {
            int n = 0;

            IntPtr ptr;
            RECERR ret = _kRecGetFontFaceStr(hPage, out ptr, out n);

            ppFontFaces = new char[n];

            for (int i = 0; i < n; i++)
            {
                // Font faces are single bytes, so each byte is widened to a char instead of being
                // copied as UTF-16.
                ppFontFaces[i] = (char)Marshal.ReadByte(ptr, i);
            }

            // The native buffer is freed after the byte loop, even when n is 0.
            _kRecFree(ptr);

            return ret;
        }
        
        /// <summary>
        /// Gets a complete list of module IDs and version strings for every module bundled.
        /// </summary>
        /// <param name="ppModules">Pointer to a buffer allocated by the caller that receives the array of kRECModule structures describing all models. Contains a terminating kRECModule with a ModuleID value of -1 (REC_EOF).This buffer is static to the API module.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetModulesInfo(out KRECMODULEINFO[] ppModules)
        {
            IntPtr p;
            UIntPtr n = UIntPtr.Zero;
            RECERR ret = _kRecGetModulesInfo(out p, out n);

            // The module buffer is static to the engine, so it is copied but never freed here.
            ppModules = new KRECMODULEINFO[(uint)n];
            // The byte count is the marshalled structure size times the module count reported by
            // the engine.
            MoveMemory(ppModules, p, Marshal.SizeOf(typeof(KRECMODULEINFO)) * (int)(uint)n);

            return ret;
        }

        #region === Customization of Document IO: kRecSetIOStreamHandler===

        /// <summary>
        /// This static field keeps the delegate table, and every delegate in it, reachable for as
        /// long as the native engine may call back. A local would let the garbage collector reclaim
        /// delegates the engine still points to.
        /// </summary>
        private static _IOSTREAM_CB g_StreamAPI = null;
        /// <summary>
        /// Customizes the IO stream API for use during recognition.
        /// </summary>
        /// <param name="api">Specifies an optional user-provided IOStreamCB object. This object defines the callbacks required by the OmniPageKEngine for invoking the IO operations.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecSetIOStreamHandler(IOStreamCB api)
        {
            if (api != null)
            {
                // A new table is built on every call, so a handler registered earlier stops being
                // referenced once this one replaces it.
                g_StreamAPI = new _IOSTREAM_CB();
                g_StreamAPI.o = new IOStreamCB.ROpenStreamDelegate(api.ROpenStreamCallBack);
                g_StreamAPI.rread_stream = new IOStreamCB.read_stream_fDelegate(api.Rread_stream_fCallBack);
                g_StreamAPI.rwrite_stream = new IOStreamCB.write_stream_fDelegate(api.Rwrite_stream_fCallBack);
                g_StreamAPI.rtell_stream = new IOStreamCB.tell_stream_fDelegate(api.Rtell_stream_fCallBack);
                g_StreamAPI.rseek_stream = new IOStreamCB.seek_stream_fDelegate(api.Rseek_stream_fCallBack);
                g_StreamAPI.c = new IOStreamCB.RCloseStreamDelegate(api.RCloseStreamCallBack);
                g_StreamAPI.raccess_stream = new IOStreamCB.access_stream_fDelegate(api.Raccess_stream_fCallBack);
                g_StreamAPI.rcommit_stream = new IOStreamCB.commit_stream_fDelegate(api.Rcommit_stream_fCallBack);
                g_StreamAPI.rtrim_stream = new IOStreamCB.trim_stream_fDelegate(api.Rtrim_stream_fCallBack);
                g_StreamAPI.i = new IOStreamCB.is_stream_fDelegate(api.Ris_stream_fCallBack);

                _kRecSetIOStreamCB(g_StreamAPI);
            }
            else
            {
                // The reference is dropped only together with unregistering on the native side, so
                // no callback is left pointing at a collected delegate.
                g_StreamAPI = null;
                _kRecSetIOStreamCB(null);
            }

            // REC_OK is returned whatever the native registration call does.
            return OmniPageCSDK.ArgTypes.RECERR.REC_OK;
        }
        #endregion

        /// <summary>
        /// Sets a callback to signal the OEM of certain critical steps during the recognition process.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="callback">Pointer to a function that the OmniPageKEngine calls periodically during a recognition to signal the OEM of certain critical steps such as the end of recognition of a page.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecSetCBProgMon(Int32 sid, PROGMON_CB callback)
        {
            PROGMON_CB.CallBackDelegate deleg;

            if (callback == null)
            {
                // When the callback is removed, the stored delegate is released here and the
                // native registration is cleared just below.
                progressMonitors.TryRemove(sid, out deleg);

                return _kRecSetCBProgMon(sid, IntPtr.Zero, IntPtr.Zero);
            }

            PROGMON_CB.CallBackDelegate deleg0 = new PROGMON_CB.CallBackDelegate(callback.ProgressMonitorCallBack);
            // Storing the delegate per task id keeps it reachable while the engine holds its
            // function pointer. Registering again for the same sid replaces the previous one.
            progressMonitors[sid] = deleg0;

            return _kRecSetCBProgMon(sid, deleg0, IntPtr.Zero);
        }

        /// <summary>
        /// Gets statistics of the recognition module.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="pStat">Pointer to a OmniPageCSDK.ArgTypes.STATISTIC structure to receive the current statistics for the specified task.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetStatistics(Int32 sid, out STATISTIC pStat)
        {

            pStat = new STATISTIC();

            return _kRecGetStatistics(sid, pStat);
        }

        /// <summary>
        /// Processes the specified pages asynchronously, optionally invoking a callback on a specified page.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="pDocFile">Name of the output document.</param>
        /// <param name="pImageFiles">Array of image files.</param>
        /// <param name="callback">The callback to be called upon completion of every page. Can be NULL if not required.</param>
        /// <param name="pTemplate">Filename of the template document to use as a formatting template. Should be NULL if not required.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecProcessPages(Int32 sid, String pDocFile, String[] pImageFiles, ONETOUCH_CB callback, String pTemplate)
        {
            OmniPageCSDK.ArgTypes.RECERR ret = OmniPageCSDK.ArgTypes.RECERR.API_ERROR_ERR;
            if (pImageFiles != null)
            {
                // One extra slot holds the null terminator that ends the file name list. For
                // example, 3 files give an array of 4 entries.
                IntPtr[] ptr = new IntPtr[pImageFiles.Length + 1];
                try
                {
                    for (int i = 0; i < pImageFiles.Length; i++)
                    {
                        ptr[i] = Marshal.StringToHGlobalUni(pImageFiles[i]);
                    }
                    // The terminator is written after all names, so the native side sees a
                    // null-terminated list of wide strings.
                    ptr[pImageFiles.Length] = IntPtr.Zero;
                    if (callback != null)
                    {
                        // The callback object is disposed as soon as the native call returns, so
                        // it only has to serve the engine for the length of this synchronous call.
                        using (callback)
                        {
                            // The delegate lives only in this local variable, which stays
                            // reachable until the call below returns; the native side must not use
                            // it after that.
                            ONETOUCH_CB.CallBackDelegate deleg = new ONETOUCH_CB.CallBackDelegate(callback.OneTouchCallBack);
                            ret = _kRecProcessPages(sid, pDocFile, ptr, deleg, IntPtr.Zero, pTemplate);
                        }
                    }
                    else
                    {
                        ret = _kRecProcessPages(sid, pDocFile, ptr, IntPtr.Zero, IntPtr.Zero, pTemplate);
                    }
                }
                finally
                {
                    // Only the slots that hold names are freed. The terminator slot stays zero,
                    // and the check also skips names never allocated when an earlier allocation
                    // threw.
                    for (int i = 0; i < pImageFiles.Length; i++)
                    {
                        if (ptr[i] != IntPtr.Zero) Marshal.FreeHGlobal(ptr[i]);
                    }
                }
            }
            else if (callback != null)
            {
                using (callback)
                {
                    ONETOUCH_CB.CallBackDelegate deleg = new ONETOUCH_CB.CallBackDelegate(callback.OneTouchCallBack);
                    ret = _kRecProcessPages(sid, pDocFile, IntPtr.Zero, deleg, IntPtr.Zero, pTemplate);
                }
            }
            else
            {
                ret = _kRecProcessPages(sid, pDocFile, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, pTemplate);
            }

            return ret;
        }

        /// <summary>
        /// Processes the specified pages asynchronously, optionally invoking a callback on a specified page and logs soft errors (warnings). If a batch aborts due to an error on a page, use kRecGetRPPErrors to obtain the list of errors.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="pDocFile">Name of the output document.</param>
        /// <param name="pImageFiles">Array of image files.</param>
        /// <param name="callback">Callback to be called upon completion of every page. Can be NULL if not required.</param>
        /// <param name="pTemplate">Filename of the template document to use as a formatting template. Use NULL if not required.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecProcessPagesEx(Int32 sid, String pDocFile, String[] pImageFiles, ONETOUCH_CB callback, String pTemplate)
        {
            OmniPageCSDK.ArgTypes.RECERR ret = OmniPageCSDK.ArgTypes.RECERR.API_ERROR_ERR;
            // The whole body sits inside this using, so the callback is disposed when the method
            // returns, whichever branch runs. A null callback is allowed here.
            using (callback)
            {
                if (pImageFiles != null)
                {
                    IntPtr[] ptr = new IntPtr[pImageFiles.Length + 1];
                    try
                    {
                        for (int i = 0; i < pImageFiles.Length; i++)
                        {
                            ptr[i] = Marshal.StringToHGlobalUni(pImageFiles[i]);
                        }
                        ptr[pImageFiles.Length] = IntPtr.Zero;
                        if (callback != null)
                        {
                            using (callback)
                            {
                                ONETOUCH_CB.CallBackDelegate deleg = new ONETOUCH_CB.CallBackDelegate(callback.OneTouchCallBack);
                                ret = _kRecProcessPagesEx(sid, pDocFile, ptr, deleg, IntPtr.Zero, pTemplate);
                            }
                        }
                        else
                        {
                            ret = _kRecProcessPagesEx(sid, pDocFile, ptr, IntPtr.Zero, IntPtr.Zero, pTemplate);
                        }
                    }
                    finally
                    {
                        for (int i = 0; i < pImageFiles.Length; i++)
                        {
                            if (ptr[i] != IntPtr.Zero) Marshal.FreeHGlobal(ptr[i]);
                        }
                    }
                }
                else if (callback != null)
                {
                    using (callback)
                    {
                        ONETOUCH_CB.CallBackDelegate deleg = new ONETOUCH_CB.CallBackDelegate(callback.OneTouchCallBack);
                        ret = _kRecProcessPagesEx(sid, pDocFile, IntPtr.Zero, deleg, IntPtr.Zero, pTemplate);
                    }
                }
                else
                {
                    ret = _kRecProcessPagesEx(sid, pDocFile, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, pTemplate);
                }
            }
            return ret;
        }

        /// <summary>
        /// Gets soft error list of RecProcessPagesEx for all pages.
        /// <para>Call this function to retrieve the soft errors referenced in the kRecProcessPagesEx procedural tutorial/summary.</para>
        /// </summary>
        /// <param name="rppErrs">Array containing all pages' soft errors.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetRPPErrorList(out OmniPageCSDK.ArgTypes.RPPERROR[] rppErrs)
        {
            IntPtr ptr = IntPtr.Zero;

            RECERR ret = _kRecGetRPPErrorList(ref ptr);

            List<RPPERROR> errorList = new List<RPPERROR>();
            // The errors form a native linked list. Each node's next pointer is read before the
            // node is stored, and the walk ends at a zero pointer.
            while (ptr != IntPtr.Zero)
            {
                OmniPageCSDK.ArgTypes._RPPERRORS errs = new OmniPageCSDK.ArgTypes._RPPERRORS();

                Marshal.PtrToStructure(ptr, errs);

                ptr = errs.next;

                // Only rc, obj and page are kept, so the caller never holds a native pointer.
                errorList.Add(new RPPERROR() { rc = errs.rc, obj = errs.obj, page = errs.page });

            }
            rppErrs = errorList.ToArray();
            return ret;
        }


        /// <summary>
        /// Make pages from a KRECPAGE sequence searchable.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="pFilename">File name of the resulting document.</param>
        /// <param name="fromPage">Page number of the first page from ahPage processed when in template mode.</param>
        /// <param name="ahPage">Pointer to an NULL-terminated list of handles to previously imported pages.</param>
        /// <param name="iiImg">Image index to select an image for processing.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecMakePagesSearchable(Int32 sid, String pFilename, Int32 fromPage, [In] IntPtr[] ahPage, OmniPageCSDK.ArgTypes.IMAGEINDEX iiImg)
        {
            // The array length is passed as the count, as in kRecConvert2DTXT.
            return _kRecMakePagesSearchable(sid, pFilename, fromPage, ahPage, ahPage.Length, iiImg);
        }
        /// <summary>
        /// Make pages from a KRECPAGE sequence searchable.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="pFilename">File name of the resulting document.</param>
        /// <param name="fromPage">Page number of the first page from ahPage processed when in template mode.</param>
        /// <param name="ahPage">Pointer to an NULL-terminated list of handles to previously imported pages.</param>
        /// <param name="iiImg">Image index to select an image for processing.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecMakePagesSearchable(Int32 sid, String pFilename, Int32 fromPage, IntPtr ahPage, OmniPageCSDK.ArgTypes.IMAGEINDEX iiImg)
        {
            return _kRecMakePagesSearchable(sid, pFilename, fromPage, new IntPtr[] { ahPage }, 1, iiImg);
        }
        #endregion Public API



        #region Interface extension-KImgAccess [Region of Interest]
        /// <summary>
        /// Remove red eye in a red eye area.
        /// </summary>
        /// <param name="page">Handle of the page.</param>
        /// <param name="pRect">Pointer to an OmniPageCSDK.ArgTypes.RECT structure that specifies the bounding rectangle of the red eye area. Rectangle dimensions must be from 16 to 128 exclusively. Top-left corner may be specified as either (-2,-3) or (0,0).</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        /// <precondition>Note: This function could only work under KimgProcessor (*.30-*.120) profile. The profiles of KImagePagean (*.1-*.29), SDI (*.121-*.240) and SDIR (*.241-*.*) are not supported. </precondition>
        public static RECERR kRecRemoveRedEye(IntPtr page, RECT pRect)
        {
            // This forwards to the overload that passes the rectangle by reference.
            return kRecRemoveRedEye(page, ref pRect);
        }

        /// <summary>
        /// Lock a page's image buffer and optionally return its pixels.
        /// <para>Note: This function should only be used with the image profiles (*.30-*.120). Image profiles (*.1-*.29, *.121-*.240, *.241-*.*) are not supported. In other cases, the behaviour is undefined.</para>
        /// </summary>
        /// <header filename="KImgAccess.h"/>
        /// <param name="page">Handle of the page.</param>
        /// <param name="iiImg">Image index to select an image for reading.</param>
        /// <param name="forWrite">Specifies if write access will be performed. If set to TRUE, then the image will be marked modified and written back to the page when unlocked.</param>
        /// <param name="Img">Information that describes the format of pixels in the locked bitmap.</param>
        /// <param name="pBitmap">A pointer to the core bitmap associated with the supplied page handle. Under Windows, this is a contiguous chunk of memory. On other platforms, this is a PIXELLINK, which can be cast into a PIX* (in compliance with the Leptonica APIs) at the application level. Do not read or write these bits unless locked, and guaranteed to be safe and valid. This parameter can be NULL if bitmap access is not required. </param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecLockBitmap(IntPtr page, IMAGEINDEX iiImg, [MarshalAs(UnmanagedType.Bool)] bool forWrite, out IMG_INFO Img, out IntPtr pBitmap)
        {
            // Img is created before the call so that the native side can fill in the pixel format
            // of the locked bitmap.
            Img = new IMG_INFO();
            return _kRecLockBitmap(page, iiImg, forWrite, Img, out pBitmap);
        }
        /// <summary>
        /// Get the housed bitmap with other parameters out for accessing.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="hPageIn">Handle of the page.</param>
        /// <param name="iiImg">Image index to select an image for reading.</param>
        /// <param name="pSrcRect">Pointer to an OmniPageCSDK.ArgTypes.RECT structure that specifies a rectangle in the original image.If NULL, then the whole image is considered. The top,left location of the rectangle is inclusive whereas the bottom,right is exclusive</param>
        /// <param name="pDstSize">Pointer to an OmniPageCSDK.ArgTypes.SIZE structure that specifies the horizontal(cx) and vertical(cy) sizes of the returned image. If NULL, then the system chooses as follows: if pSrc != NULL, then the size of pSrc is chosen, otherwise, the entire image's size.</param>
        /// <param name="StretchMode">Specify the StretchMode parameter that defines how to fill the pBuffer rectangle will be filled from the pSrcRect rectangle, if the two are different sizes.</param>
        /// <param name="LineOrder">Specify the LineOrder parameter that specifies the scanline order of the returned image.</param>
        /// <param name="RGBOrder">Specify the RGBOrder parameter that specifies the pixel order for RGB(24-bit) images. </param>
        /// <param name="strict">Specifies whether to use any parameters exactly as specified, even if this results in a nonstandard image (such as BytesPerLine alignment for example). If false, then the API chooses a suitable image alignment, treating Padding as a minimum boundary. Typically you will leave this off, and the API will choose performance on the returned image.</param>
        /// <param name="Padding">Specify the Padding parameter that specifies minimum dimensions padding to provide around the image. (Several image processing functions require padding)</param>
        /// <param name="Img">Information that describes the format of pixels in the returned bitmap.</param>
        /// <param name="pBitmap">A pointer to the bitmap pixels.Do not read, write, or free these bits! This parameter can be NULL if bitmap access is not required.</param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetImgAreaEx(Int32 sid, IntPtr hPageIn, IMAGEINDEX iiImg, RECT pSrcRect, SIZE pDstSize, IMG_STRETCHMODE StretchMode, IMG_LINEORDER LineOrder, IMG_RGBORDER RGBOrder, [MarshalAs(UnmanagedType.Bool)] bool strict, IMG_PADDING Padding,
           out IMG_INFO Img, out IntPtr pBitmap)
        {
            Img = new IMG_INFO();

            return _kRecGetImgAreaEx(sid, hPageIn, iiImg, ref pSrcRect,
                ref pDstSize, StretchMode, LineOrder, RGBOrder, strict, Padding, Img, out pBitmap);
        }
        /// <summary>
        /// Copy the image into a byte array.
        /// </summary>
        /// <param name="sid">Task identifier.</param>
        /// <param name="hPageIn">Handle of the page.</param>
        /// <param name="iiImg">Image index to select an image for reading.</param>
        /// <param name="pSrcRect">Pointer to an OmniPageCSDK.ArgTypes.RECT structure that specifies a rectangle in the original image.If NULL, then the whole image is considered. The top,left location of the rectangle is inclusive whereas the bottom,right is exclusive</param>
        /// <param name="pDstSize">Pointer to an OmniPageCSDK.ArgTypes.SIZE structure that specifies the horizontal(cx) and vertical(cy) sizes of the returned image. If NULL, then the system chooses as follows: if pSrc != NULL, then the size of pSrc is chosen, otherwise, the entire image's size.</param>
        /// <param name="StretchMode">Specify the StretchMode parameter that defines how to fill the pBuffer rectangle will be filled from the pSrcRect rectangle, if the two are different sizes.</param>
        /// <param name="LineOrder">Specify the LineOrder parameter that specifies the scanline order of the returned image.</param>
        /// <param name="RGBOrder">Specify the RGBOrder parameter that specifies the pixel order for RGB(24-bit) images. </param>
        /// <param name="strict">Specifies whether to use any parameters exactly as specified, even if this results in a nonstandard image (such as BytesPerLine alignment for example). If false, then the API chooses a suitable image alignment, treating Padding as a minimum boundary. Typically you will leave this off, and the API will choose performance on the returned image.</param>
        /// <param name="Padding">Specify the Padding parameter that specifies minimum dimensions padding to provide around the image. (Several image processing functions require padding)</param>
        /// <param name="Img">Information that describes the format of pixels in the returned bitmap.</param>
        /// <param name="pBitmap">The pointer to the byte array that will contain the bitmap. </param>
        /// <returns>Returns API status code according to RECERR.</returns>
        public static RECERR kRecGetImgAreaEx(Int32 sid, IntPtr hPageIn, IMAGEINDEX iiImg, RECT pSrcRect, SIZE pDstSize, IMG_STRETCHMODE StretchMode, IMG_LINEORDER LineOrder, IMG_RGBORDER RGBOrder, [MarshalAs(UnmanagedType.Bool)] bool strict, IMG_PADDING Padding,
           out IMG_INFO Img, out Byte[] pBitmap)
        {
            RECERR rc = RECERR.REC_OK;
            Img = new IMG_INFO();

            IntPtr ptr;
            rc = _kRecGetImgAreaEx(sid, hPageIn, iiImg, ref pSrcRect,
                ref pDstSize, StretchMode, LineOrder, RGBOrder, strict, Padding, Img, out ptr);

            // On failure no native buffer is copied or freed, and the caller gets a null array.
            if (rc != RECERR.REC_OK)
            {
                pBitmap = null;
                return rc;
            }

            int iCount = 0;
            // The buffer size is stride times rows. For example, 1000 bytes per line and 1400
            // lines give 1,400,000 bytes, padding included.
            iCount = (int)(Img.BytesPerLine * Img.Size.cy);

            pBitmap = new Byte[iCount];

            // The pixels are copied into managed memory before the native buffer is released, so
            // the returned array stays valid afterwards.
            Marshal.Copy(ptr, pBitmap, 0, iCount);
            _kRecFree(ptr);//Release by general

            return rc;
        }
        #endregion
        #endregion



        #endregion
    }
}
