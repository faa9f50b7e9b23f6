/*
 * Wraps the RecAPI native entry points, the underscore-prefixed methods, in managed signatures.
 * Each wrapper allocates the output buffers or arrays the native side fills, passes their limits
 * in characters or bytes, and turns the results into strings or arrays. The native RECERR is
 * returned unchanged, apart from early API_PARAMETER_ERR checks on array lengths and ranges.
 * Enumeration helpers repeat first/next calls until a specific "no more" warning and only then
 * publish the collected array. Static helpers pack and unpack bit fields of LETTERINFO and RECERR
 * values, and MoveMemory overloads copy raw bytes between unmanaged memory and managed arrays.
 * kRecInit, kRecQuit and kRecDeleteSettingsCollection also clear entries in the shared
 * progressMonitors and checkWordCallBacks dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using OmniPageCSDK.ArgTypes;

namespace OmniPageCSDK.CAPI
{
	/// <summary>
	/// All methods call into RecAPI.dll
    /// <para>
    /// For available languages and languages pack see documentation or use these methods:
    /// <see cref="kRecGetAllOcrLanguages"/>, <see cref="kRecGetAllSpellLanguages"/>, <see cref="kRecGetAllVerticalDicts"/>
    /// </para>
    /// </summary>
    public sealed partial class RecAPI
    {
		#region MoveMemory helpers

        /// <summary>
        /// Copies elements from the source pointer (src) to the destination array (dest) 
        /// while maintaining system safety.
        /// </summary>
        private static void MoveMemory([Out]RECT[] dest, IntPtr src, int size)
        {
            // Pinning fixes the array's address so the pointer taken on the next line stays valid
            // while bytes are written into it. size is a byte count, not an element count, so it
            // must fit within dest.Length times the RECT size.
            GCHandle handleA = GCHandle.Alloc(dest, GCHandleType.Pinned);
            IntPtr dstPtr = Marshal.UnsafeAddrOfPinnedArrayElement(dest, 0);

            // The copy goes through an intermediate byte array because Marshal.Copy moves data
            // between a pointer and a managed array, not between two pointers.
            byte[] buffer = new byte[size];
            Marshal.Copy(src, buffer, 0, size);
            Marshal.Copy(buffer, 0, dstPtr, size);

            buffer = null;
            // Releasing the pin lets the garbage collector move the array again; dest already
            // holds the copied bytes.
            handleA.Free();
        }

        /// <summary>
        /// Copies elements from the source pointer (src) to the destination array (dest) 
        /// while maintaining system safety.
        /// </summary>
        private static void MoveMemory([Out]POINT[] dest, IntPtr src, int size)
        {
            // Same pinned copy as the RECT overload, with size counted in bytes of POINT data.
            GCHandle handleA = GCHandle.Alloc(dest, GCHandleType.Pinned);
            IntPtr dstPtr = Marshal.UnsafeAddrOfPinnedArrayElement(dest, 0);

            byte[] buffer = new byte[size];
            Marshal.Copy(src, buffer, 0, size);
            Marshal.Copy(buffer, 0, dstPtr, size);

            buffer = null;
            handleA.Free();
        }

        /// <summary>
        /// Copies elements from the source pointer (src) to the destination array (dest) 
        /// while maintaining system safety.
        /// </summary>
        private static void MoveMemory([Out]UInt32[] dest, IntPtr src, int size)
        {
            // Same pinned copy. For UInt32 elements size is four bytes per element, so 3 values
            // need a size of 12.
            GCHandle handleA = GCHandle.Alloc(dest, GCHandleType.Pinned);
            IntPtr dstPtr = Marshal.UnsafeAddrOfPinnedArrayElement(dest, 0);

            byte[] buffer = new byte[size];
            Marshal.Copy(src, buffer, 0, size);
            Marshal.Copy(buffer, 0, dstPtr, size);

            buffer = null;
            handleA.Free();
        }

        /// <summary>
        /// Copies elements from the source pointer (src) to the destination array (dest) 
        /// while maintaining system safety.
        /// </summary>
        private static void MoveMemory([Out]KRECMODULEINFO[] dest, IntPtr src, int size)
        {
            // Same pinned copy for KRECMODULEINFO records. size is the element count times the
            // marshalled record size.
            GCHandle handleA = GCHandle.Alloc(dest, GCHandleType.Pinned);
            IntPtr dstPtr = Marshal.UnsafeAddrOfPinnedArrayElement(dest, 0);

            byte[] buffer = new byte[size];
            Marshal.Copy(src, buffer, 0, size);
            Marshal.Copy(buffer, 0, dstPtr, size);

            buffer = null;
            handleA.Free();
        }


        /// <summary>
        /// Copies elements from a source array (src) to a destination pointer (dest) 
        /// while maintaining system safety.
        /// </summary>
        private static void MoveMemory(IntPtr dest, [In]RECT[] src, int size)
        {
            // This is the reverse direction: the source array is pinned so its bytes can be read
            // through srcPtr and written to the unmanaged dest.
            GCHandle handleA = GCHandle.Alloc(src, GCHandleType.Pinned);

            IntPtr srcPtr = Marshal.UnsafeAddrOfPinnedArrayElement(src, 0);

            byte[] buffer = new byte[size];
            Marshal.Copy(srcPtr, buffer, 0, size);
            Marshal.Copy(buffer, 0, dest, size);

            buffer = null;
            handleA.Free();
        }

        /// <summary>
        /// Copies elements from a source pointer (src) to a destination pointer (dest) 
        /// while maintaining system safety.
        /// </summary>
        private static void MoveMemory(IntPtr dest, IntPtr src, int size)
        {
            // Both ends are unmanaged, so nothing needs pinning. The bytes still pass through a
            // managed buffer of size bytes.
            byte[] buffer = new byte[size];
            Marshal.Copy(src, buffer, 0, size);
            Marshal.Copy(buffer, 0, dest, size);

            buffer = null;
        }

        #endregion

        /// <summary>
        /// Bits 5 to 9 of LETTERINFO (mask 0x3e0) hold the recognition module. For example, 0x1A0
        /// masks to 0x1A0 and shifts down to 13.
        /// </summary>
        public static RECOGNITIONMODULE RH_OCRENGINE(LETTERINFO info)
        {
            return (RECOGNITIONMODULE)((((uint)info) & 0x3e0) >> 5);
        }

        /// <summary>
        /// Shifts the module into bits 5 to 9 with no mask, so values above 31 reach higher bits.
        /// The result carries only this field and is combined with other fields by OR.
        /// </summary>
        public static LETTERINFO RH_OCRENGINE_SET(RECOGNITIONMODULE oeng)
        {
            return (LETTERINFO)(((uint)oeng) << 5);
        }

        /// <summary>
        /// Bits 10 to 14 (mask 0x7c00) hold the filling method, a five-bit value from 0 to 31.
        /// </summary>
        public static FILLINGMETHOD RH_OCRTYPE(LETTERINFO info)
        {
            return (FILLINGMETHOD)((((uint)info) & 0x00007c00) >> 10);
        }

        /// <summary>
        /// Places the filling method at bit 10, the inverse of RH_OCRTYPE for values 0 to 31.
        /// </summary>
        public static LETTERINFO RH_OCRTYPE_SET(FILLINGMETHOD otype)
        {
            return (LETTERINFO)(((uint)otype) << 10);
        }

        /// <summary>
        /// Takes a LETTERINFO argument and returns the bar code type.
        /// </summary>
        public static BAR_TYPE RH_BARTYPE(LETTERINFO info)
        {
            // Bits 24 to 29 (mask 0x3f000000) hold the bar code type, six bits wide with values 0
            // to 63. For example, 0x05000000 gives 5.
            return (BAR_TYPE)((((uint)info) & 0x3f000000) >> 24);
        }

        /// <summary>
        /// Takes a bar code type as an argument and returns a LETTERINFO.
        /// </summary>
        public static LETTERINFO RH_BARTYPE_SET(BAR_TYPE btype)
        {
            // Inverse of RH_BARTYPE: the type is shifted up to start at bit 24, with no mask
            // applied.
            return (LETTERINFO)(((uint)btype) << 24);
        }

        /// <summary>
        /// <para>The ERR_GET_MODULEID macro returns the module ID from a return code.</para>
        /// </summary>
        public static MODULEID ERR_GET_MODULEID(RECERR err)
        {
            // The module ID is the second-lowest byte of the code. For example, 0x1234 shifts to
            // 0x12 and masks to 0x12.
            return (MODULEID)(((uint)(err) >> 8) & 0xff);
        }

    #region OCR Alternatives Functions

        /// <summary>
        /// Extracts all alternative characters from a char array.
        /// </summary>
        /// <param name="stringstart">The array returned from kRecGetOcrAlternatives</param>
        /// <param name="ndx">The index of the character to get alternatives for (the array returned by kRecGetOcrAlternatives starts at this index)</param>
        /// <param name="cnt">The number of alternatives OCR returned (pCharCnt from kRecGetOcrAlternatives)</param>
        /// <returns>An array of alternative characters.  Array length = cnt</returns>
        public static string[] GETALLALTERNATIVES(char[] stringstart, uint ndx, uint cnt)
        {
            // The layout walked here is a length char at ndx, then that many text chars, then one
            // more char before the next entry, so each step is the length plus 2.
            string[] alt = new string[cnt];
            for (uint i = 0; i < cnt; i++)
            {
                StringBuilder sb = new StringBuilder(stringstart[ndx] + 1);
                // Copies the stringstart[ndx] chars that follow the length char; the char length
                // converts implicitly to int.
                sb.Append(stringstart, (int)ndx + 1, stringstart[ndx]);
                alt[i] = sb.ToString();
                // Example: with length 2 at ndx 0, the text is chars 1 and 2 and the next entry
                // starts at 4. If the array holds fewer than cnt entries, reading past its end
                // throws IndexOutOfRangeException.
                ndx += (uint)(stringstart[ndx] + 2);
            }
            return (alt);
        }
    #endregion OCR Alternatives Functions

    #region DLL Function Imports

        public static RECERR kRecGetThumbnailImgInfo(
                    Int32 sid,
			        out IMG_INFO pThumbnail,
			        out UInt32 color)
        {
            // A new IMG_INFO is created and handed to the native call as the destination for the
            // thumbnail description. color comes back through its out parameter.
            pThumbnail = new IMG_INFO();
            return _kRecGetThumbnailImgInfo(sid, pThumbnail, out color);
        }

        public static RECERR kRecGetTrainingFileName(
            Int32 sid,
            out string fileName)
        {
            // The buffer holds REC_MAX_PATH chars and its capacity is passed as the limit. The
            // string is read even when ret reports an error.
            StringBuilder fn = new StringBuilder(REC_MAX_PATH);
            RECERR ret = _kRecGetTrainingFileName(sid, fn, fn.Capacity);
            fileName = fn.ToString();
            return ret;
        }

        public static RECERR kRecGetBarTypeName(
            BAR_TYPE Bartype,
            out string pBarname)
        {
            pBarname = null;
            // Valid types run from BAR_TYPE.NONE up to but not including BOUNDARIES. Out-of-range
            // values return API_PARAMETER_ERR with pBarname null and no native call.
            if ((int)Bartype >= (int)BAR_TYPE.BOUNDARIES || (int)Bartype < (int)BAR_TYPE.NONE)
            {
                return RECERR.API_PARAMETER_ERR;
            }

	        IntPtr pName;
	        RECERR rc = _kRecGetBarTypeName(Bartype, out pName);

            // The native call returns a pointer to an ANSI string, which is copied into a managed
            // string here.
            pBarname = Marshal.PtrToStringAnsi(pName);
            return rc;
        }

        public static RECERR kRecGetBarInfo(BAR_TYPE BarType, out BAR_INFO BarInfo)
        {
            _BAR_INFO tmpInfo = new _BAR_INFO();

            // The native call fills the internal _BAR_INFO. Its three fields are then copied into
            // the public BAR_INFO, whatever ret holds.
            RECERR ret = _kRecGetBarInfo(BarType, tmpInfo);

	        BarInfo = new BAR_INFO();
            BarInfo.BarFlags = tmpInfo.BarFlags;
            BarInfo.BarID = tmpInfo.BarID;
            BarInfo.BarName = tmpInfo.BarName;

            return ret;
        }

        public static RECERR kRecSetHnrParams(Int32 sid, HNR_BOXDATA pCharbox,
            [MarshalAs(UnmanagedType.Bool)]bool bSpaceincl)
        {
            // pCharbox is a by-value copy of the caller's struct; passing it by ref gives the
            // native side a pointer to that copy.
            return _kRecSetHnrParams(sid, ref pCharbox, bSpaceincl);
        }

        public static RECERR kRecGetStringSetting(int sid, string setting, out string the_value)
        {
            IntPtr pRet = new IntPtr(0);
            // The native side returns a pointer to a UTF-16 string it allocated.
            RECERR ret = _kRecGetStringSettingW(sid, setting, out pRet);
            the_value = Marshal.PtrToStringUni(pRet);

            // The string must be copied before this call releases the native buffer; reversing the
            // two steps would read released memory.
            _kRecFree(pRet);

            return ret;
        }

        /// <summary>
        /// enables/disables Bartypes from detection
        /// BAR_TYPE.NONE can not be disabled and the UPC extensions can not be enabled alone 
        /// </summary>
        public static RECERR kRecSetBarTypes(int sid, BAR_ENA[] pBarEna)
        {
            // The array needs one entry per bar type index up to BOUNDARIES. Shorter arrays are
            // rejected before any native call; longer ones are passed whole.
            if (pBarEna.Length < (int)BAR_TYPE.BOUNDARIES)
            {
                return RECERR.API_PARAMETER_ERR;
            }
            return _kRecSetBarTypes(sid, pBarEna);
        }

        /// <summary>
        /// no automatic enabling/disabling of any types if non-zero
        /// the parameter pBarEnaPrev must give the code types enabled before call to
        /// kRecSetBarTypes or kRecCheckBarTypes.
        /// </summary>
        public static RECERR kRecCheckBarTypes(Int32 sid,
            [In]BAR_ENA[] pBarEnaIn,
	        [Out]BAR_ENA[] pBarEnaOut,
	        [In]BAR_ENA[] pBarEnaPrev)
        {
            // The input array is required. The output and previous arrays may be null, but each
            // one given needs at least BOUNDARIES entries.
            if (pBarEnaIn.Length < (int)BAR_TYPE.BOUNDARIES
                || (pBarEnaOut != null && pBarEnaOut.Length < (int)BAR_TYPE.BOUNDARIES)
                || (pBarEnaPrev != null && pBarEnaPrev.Length < (int)BAR_TYPE.BOUNDARIES))
            {
                return RECERR.API_PARAMETER_ERR;
            }
            return _kRecCheckBarTypes(sid, pBarEnaIn, pBarEnaOut, pBarEnaPrev);
        }

        /// <summary>
        /// return status of code types and print flags
        /// </summary>
        public static RECERR kRecGetBarTypes(Int32 sid, out BAR_ENA[] pBarEna)
        {
            // Allocated with exactly one entry per bar type index, so the native call has a slot
            // for every type.
            pBarEna = new BAR_ENA[(int)(BAR_TYPE.BOUNDARIES)];
	        return _kRecGetBarTypes(sid, pBarEna);
        }

        public static RECERR kRecInit(string companyName, string productName)
        {
            // The callback dictionaries are cleared whatever the native result, so entries
            // registered before this call are dropped.
            var ret = _kRecInit(companyName, productName);
            progressMonitors.Clear();
            checkWordCallBacks.Clear();
            // Non-negative RECERR values, meaning success or a warning, count as initialised; only
            // then are the setting handles set up.
            if ((int)ret >= 0)
            {
                Settings.InitHandles();
            }
            return ret;
        }

        public static RECERR kRecQuit()
        {
            // Both dictionaries are emptied after the native quit, regardless of its return code.
            var ret = _kRecQuit();
            progressMonitors.Clear();
            checkWordCallBacks.Clear();
            return ret;
        }

        public static RECERR kRecGetUILang(out string lang)
        {
            // Holds three characters plus a terminator; the length 4 passed below matches this
            // capacity.
            StringBuilder sb = new StringBuilder(3 + 1);
            RECERR ret = _kRecGetUILang(sb, 4);
            lang = sb.ToString();
            return ret;
        }

        public static RECERR kRecGetSerialNumber(out string sn)
        {
            // Buffer capacity and passed limit are both 34 characters.
            StringBuilder sb = new StringBuilder(34);
            RECERR ret = _kRecGetSerialNumber(sb, 34);
            sn = sb.ToString();
            return ret;
        }

        public static RECERR kRecSaveImgArea(Int32 sid,
                                             IntPtr hIFile,
                                             IMF_FORMAT Imgfileformat,
                                             IntPtr hPage,
                                             IMAGEINDEX img,
                                             RECT pRect,
                                             [MarshalAs(UnmanagedType.Bool)] bool bAppend)
        {
                // The rectangle is passed by reference, as a pointer to this method's copy.
                return _kRecSaveImgArea(sid, hIFile, Imgfileformat, hPage, img, ref pRect, bAppend);
        }

        public static RECERR kRecSaveImgArea(Int32 sid,
                                             IntPtr hIFile,
                                             IMF_FORMAT Imgfileformat,
                                             IntPtr hPage,
                                             IMAGEINDEX img,
                                             [MarshalAs(UnmanagedType.Bool)] bool bAppend)
        {
            // This overload passes a null pointer in place of the rectangle.
            return _kRecSaveImgArea(sid, hIFile, Imgfileformat, hPage, img, IntPtr.Zero, bAppend);
        }

        public static RECERR kRecSaveImgAreaF(Int32 sid,
                                             String pFilename,
                                             IMF_FORMAT Imgfileformat,
                                             IntPtr hPage,
                                             IMAGEINDEX img,
                                             RECT pRect,
                                             [MarshalAs(UnmanagedType.Bool)] bool bAppend)
        {
            // File-name variant, with the same by-reference rectangle as kRecSaveImgArea.
            return _kRecSaveImgAreaF(sid, pFilename, Imgfileformat, hPage, img, ref pRect, bAppend);
        }

        public static RECERR kRecSaveImgAreaF(Int32 sid,
                                             String pFilename,
                                             IMF_FORMAT Imgfileformat,
                                             IntPtr hPage,
                                             IMAGEINDEX img,
                                             [MarshalAs(UnmanagedType.Bool)] bool bAppend)
        {
            // Passes a null rectangle pointer, as the matching kRecSaveImgArea overload does.
            return _kRecSaveImgAreaF(sid, pFilename, Imgfileformat, hPage, img, IntPtr.Zero, bAppend);
        }

        public static RECERR kRecGetImgFilePageInfo(Int32 sid, IntPtr hIFile, Int32 nPage,
                                                    out IMG_INFO pImg,
                                                    out IMF_FORMAT pFormat)
        {
            // As with the thumbnail, a fresh IMG_INFO is handed to the native call as its
            // destination.
            pImg = new IMG_INFO();
            return _kRecGetImgFilePageInfo(sid, hIFile, nPage, pImg, out pFormat);
        }

        public static RECERR kRecDeleteSettingsCollection(Int32 sid)
        {
            // The progress monitor stored for this sid is removed before the native delete, so the
            // dictionary keeps no delegate for a deleted collection.
            if (progressMonitors.ContainsKey(sid))
            {
                PROGMON_CB.CallBackDelegate outDel;
                progressMonitors.TryRemove(sid, out outDel);
            }
            return _kRecDeleteSettingsCollection(sid);
        }

        public static RECERR kRecGetCodePage(
            Int32 sid,
            out string pCodePageName)
        {
            // The limit is passed in bytes: MAXCPNAMELEN - 1 UTF-16 characters at two bytes each.
            StringBuilder pCodePageNameBuilder = new StringBuilder(MAXCPNAMELEN - 1);
            RECERR ret = _kRecGetCodePage(sid, pCodePageNameBuilder, (MAXCPNAMELEN - 1) * 2); // characters * 2 = bytes
            pCodePageName = pCodePageNameBuilder.ToString();

            return ret;
        }

        public static RECERR kRecGetCodePageInfo(
            string pCodePageName,
            out string pDesc,
            out OUTCODEPAGETYPE pCodePageType)
        {
            // The description buffer uses the same byte-count rule as kRecGetCodePage.
            StringBuilder pDescriptionBuilder = new StringBuilder(MAXCPNAMELEN - 1);
            RECERR ret = _kRecGetCodePageInfo(pCodePageName, pDescriptionBuilder, (MAXCPNAMELEN - 1) * 2, out pCodePageType);
            pDesc = pDescriptionBuilder.ToString();

            return ret;
        }

        public static RECERR kRecCheckCodePage(
            Int32 sid,
            StringBuilder pMissingChrs)
        {
            // The caller sizes pMissingChrs; its capacity in characters is doubled to give the
            // byte limit.
            return _kRecCheckCodePage(sid, pMissingChrs, (pMissingChrs.Capacity) * 2);
        }

        public static RECERR kRecGetFirstCodePage(
            out string pCodePageName)
        {
            StringBuilder pCodePageNameBuilder = new StringBuilder(MAXCPNAMELEN - 1);
            RECERR ret = _kRecGetFirstCodePage(pCodePageNameBuilder, pCodePageNameBuilder.Capacity * 2); // characters * 2 = bytes
            pCodePageName = pCodePageNameBuilder.ToString();

            return ret;
        }

        public static RECERR kRecGetNextCodePage(
            out string pCodePageName)
        {
            StringBuilder pCodePageNameBuilder = new StringBuilder(MAXCPNAMELEN - 1);
            RECERR ret = _kRecGetNextCodePage(pCodePageNameBuilder, pCodePageNameBuilder.Capacity * 2); // characters * 2 = bytes
            pCodePageName = pCodePageNameBuilder.ToString();

            return ret;
        }

        public static RECERR kRecGetAllCodePages(out string[] codepages)
        {
            List<string> codepagelist = new List<string>();
            codepages = null;

            string codePageName;
            // Enumeration starts with the first code page. A failure here returns at once, with
            // codepages null.
            RECERR ret = kRecGetFirstCodePage(out codePageName);
            if (ret != RECERR.REC_OK)
            {
                return ret;
            }
            codepagelist.Add(codePageName);
            // Keeps asking until a non-OK code comes back. Example: with three code pages the
            // calls return OK, OK, OK, then CHR_NOMORE_WARN, so three names are collected.
            do
            {
                ret = kRecGetNextCodePage(out codePageName);
                if (ret == RECERR.REC_OK)
                {
                    codepagelist.Add(codePageName);
                }
            } while (ret == RECERR.REC_OK);

            // Only CHR_NOMORE_WARN counts as a normal end. Any other code is returned with
            // codepages null, and the names read so far are dropped.
            if (ret != RECERR.CHR_NOMORE_WARN)   // end of list reached
            {
                return ret;
            }
            codepages = codepagelist.ToArray();
            return RECERR.REC_OK;
        }

        public static RECERR kRecConvertCodePage2Unicode(Int32 sid, byte[] pChar, ref UIntPtr pBuffLen, out char pUniCode)
        {
            // The incoming pBuffLen value is replaced by pChar.Length, so the whole array is
            // offered. After the call, pBuffLen receives the value the native side wrote back.
            UIntPtr buffLen = new UIntPtr((ulong)pChar.Length);
            RECERR ret = _kRecConvertCodePage2Unicode(sid, pChar, ref buffLen, out pUniCode);
            pBuffLen = buffLen;

            return ret;
        }

        public static RECERR kRecConvertUnicode2CodePage(Int32 sid, char UniCode, out byte[] pExport)
        {
            // nBytes is in/out: the four-byte buffer size goes in and the count actually written
            // comes back.
            UIntPtr nBytes = new UIntPtr(sizeof(UInt32)); // max number of bytes for a Unicode character (for now)
            byte[] buffer = new byte[sizeof(UInt32)];

            RECERR ret = _kRecConvertUnicode2CodePage(sid, UniCode, buffer, ref nBytes);
            // Only the bytes reported as written are copied. For example, a count of 2 gives a
            // two-byte array.
            pExport = new byte[(uint)nBytes];
            Array.Copy(buffer, pExport, (uint)nBytes);

            return ret;
        }

        #region GetSetLanguages
        public static RECERR kRecGetFilterPlus(
            Int32 sid,
            StringBuilder pFilterPlus)
        {

            // The byte limit is twice the caller's StringBuilder capacity in characters.
            return _kRecGetFilterPlus(sid, pFilterPlus, pFilterPlus.Capacity * 2);
        }

        public static RECERR kRecSetLanguages(Int32 sid, LANG_ENA[] pLanguages)
        {
	// Arrays with more entries than CURRENT_LANGUAGE are rejected; shorter arrays are accepted.
	if (pLanguages.Length > (int)LANGUAGES.CURRENT_LANGUAGE)
            {
                return RECERR.API_PARAMETER_ERR;
            }

            // The native side always gets a full CURRENT_LANGUAGE array, with missing tail entries
            // set to LANG_DISABLED. Example: a 3-entry array keeps its 3 values and disables every
            // later language.
            LANG_ENA[] pLanguagesAdjusted = new LANG_ENA[(int)LANGUAGES.CURRENT_LANGUAGE];
            for (int i = 0; i < pLanguagesAdjusted.Length; i++)
            {
                if (i < pLanguages.Length)
                {
                    pLanguagesAdjusted[i] = pLanguages[i];
                }
                else
                {
                    pLanguagesAdjusted[i] = LANG_ENA.LANG_DISABLED;
                }
            }
            return _kRecSetLanguages(sid, pLanguagesAdjusted);
        }

        public static RECERR kRecGetLanguages(Int32 sid, LANG_ENA[] pLanguages)
        {
	        // The native call fills a full-size temporary array, so the caller's array may have
	        // any length.
	        LANG_ENA[] pLanguagesTMP = new LANG_ENA[(int)LANGUAGES.CURRENT_LANGUAGE];
            RECERR ret = _kRecGetLanguages(sid, pLanguagesTMP);

	        // Caller entries past CURRENT_LANGUAGE are set to LANG_DISABLED. A shorter caller
	        // array receives only its first pLanguages.Length values.
	        for (int i = 0; i < pLanguages.Length; i++)
            {
                if (i < pLanguagesTMP.Length)
                {
                    pLanguages[i] = pLanguagesTMP[i];
                }
                else
                {
                    pLanguages[i] = LANG_ENA.LANG_DISABLED;
                }
            }
            return ret;
        }

        public static RECERR kRecGetPageLanguages(IntPtr hPage, LANG_ENA[] pLanguages)
        {
            // Unlike kRecGetLanguages, this passes the caller's array straight through, so it must
            // hold at least CURRENT_LANGUAGE entries.
            if (pLanguages.Length < (int)LANGUAGES.CURRENT_LANGUAGE)
            {
                return RECERR.API_PARAMETER_ERR;
            }
            return _kRecGetPageLanguages(hPage, pLanguages);
        }

        public static RECERR kRecGetLanguagesPlus(
            Int32 sid,
            StringBuilder pOcrLplus)
        {
            // The byte limit comes from the caller's capacity, at two bytes per character.
            return _kRecGetLanguagesPlus(sid, pOcrLplus ,pOcrLplus.Capacity * 2);
        }
        #endregion GetSetLanguages

        #region GetLanguageInformation
        public static RECERR kRecGetLanguageInfo(LANGUAGES lang, out LANGUAGE_INFO pInfo)
        {
            // A fresh LANGUAGE_INFO is passed to the native call as its destination.
            pInfo = new LANGUAGE_INFO();
            return _kRecGetLanguageInfo(lang, pInfo);
        }

        public static RECERR kRecFindLanguageEx(LANGUAGE_CODE coding, String pLangName, out LANGUAGES pLanguage)
        {
            // Passes a null pointer instead of a language array, so pLanguage is the only result
            // of this overload.
            return _kRecFindLanguageEx(coding, pLangName, out pLanguage, IntPtr.Zero);
        }


        public static RECERR kRecFindLanguageEx(LANGUAGE_CODE coding, String pLangName, out LANGUAGES pLanguage, out LANG_ENA[] pLanguages)
        {
            // The array has one slot per language up to CURRENT_LANGUAGE, for the native call to
            // fill.
            pLanguages = new LANG_ENA[(int)LANGUAGES.CURRENT_LANGUAGE];
            return _kRecFindLanguageEx(coding, pLangName, out pLanguage, pLanguages);
        }

        public static RECERR kRecFindLanguages(LANGUAGE_INFO pInfo, out LANG_ENA[] pLanguages)
        {
            // Same full-size allocation as above, filled by the native call for the criteria in
            // pInfo.
            pLanguages = new LANG_ENA[(int)LANGUAGES.CURRENT_LANGUAGE];
            return _kRecFindLanguages(pInfo, pLanguages);
        }


        #endregion GetLanguageInformation

        #region Spell/Vertical dictionaries

        public static RECERR kRecGetAllSpellLanguages(out LANGUAGES[] spelllangs)
        {
            List<LANGUAGES> lslist = new List<LANGUAGES>();
            spelllangs = null;

            LANGUAGES spellLang;
            // Same first/next walk as kRecGetAllCodePages, but the end is marked by
            // SPL_NOMORE_WARN.
            RECERR ret = kRecGetFirstSpellLanguage(out spellLang);
            if (ret != RECERR.REC_OK)
            {
                return ret;
            }
            lslist.Add(spellLang);
            do
            {
                ret = kRecGetNextSpellLanguage(out spellLang);
                if (ret == RECERR.REC_OK)
                {
                    lslist.Add(spellLang);
                }
            } while (ret == RECERR.REC_OK);

            // Any code other than SPL_NOMORE_WARN is returned with spelllangs left null.
            if (ret != RECERR.SPL_NOMORE_WARN)   // end of list reached
            {
                return ret;
            }
            spelllangs = lslist.ToArray();
            return RECERR.REC_OK;
        }


        public static RECERR kRecGetFirstVerticalDict(out LANGUAGES pLang, out string name)
        {
            // The buffer holds DICTDESCLEN characters for the description; the native call takes
            // no length argument.
            StringBuilder dictdesc = new StringBuilder(DICTDESCLEN);
            RECERR ret = _kRecGetFirstVerticalDict(out pLang, dictdesc);
            name = dictdesc.ToString();
            return ret;
        }

        public static RECERR kRecGetNextVerticalDict(out LANGUAGES pLang, out string name)
        {
            // Uses the same fixed-size buffer as kRecGetFirstVerticalDict.
            StringBuilder dictdesc = new StringBuilder(DICTDESCLEN);
            RECERR ret = _kRecGetNextVerticalDict(out pLang, dictdesc);
            name = dictdesc.ToString();
            return ret;
        }

        /// <summary>
        /// Gets all vertical dictionaries and the corresponding languages of each dictionary.
        /// </summary>
        /// <param name="vertdictlangs">A LANGUAGES[] array, where each index corresponds to the language of the vertdicts at the same index</param>
        /// <param name="vertdicts">A string[] array, where each index corresponds to the language of the vertdictlangs at the same index</param>
        /// <returns>RECERR.REC_OK, or an error value if the function failed.</returns>
        public static RECERR kRecGetAllVerticalDicts(out LANGUAGES[] vertdictlangs, out String[] vertdicts)
        {
            List<String> vertdictslist = new List<String>();
            List<LANGUAGES> vertdictslangslist = new List<LANGUAGES>();
            vertdictlangs = null;
            vertdicts = null;

            string dictDesc;
            LANGUAGES dictLang;
            // The two lists grow together, so index i in vertdicts and in vertdictlangs refers to
            // the same dictionary.
            RECERR ret = kRecGetFirstVerticalDict(out dictLang, out dictDesc);
            if (ret != RECERR.REC_OK)
            {
                return ret;
            }
            vertdictslist.Add(dictDesc);
            vertdictslangslist.Add(dictLang);
            do
            {
                ret = kRecGetNextVerticalDict(out dictLang, out dictDesc);
                if (ret == RECERR.REC_OK)
                {
                    vertdictslist.Add(dictDesc);
                    vertdictslangslist.Add(dictLang);
                }
            } while (ret == RECERR.REC_OK);

            // This walk also ends on SPL_NOMORE_WARN; other codes return with both outputs null.
            if (ret != RECERR.SPL_NOMORE_WARN)   // end of list reached
            {
                return ret;
            }
            vertdicts = vertdictslist.ToArray();
            vertdictlangs = vertdictslangslist.ToArray();
            return RECERR.REC_OK;
        }

        /// <summary>
        /// Defines vertical dictionaries.
        /// Dictionaries can be set that are later used for language recognition.
        /// </summary>
        /// <param name="sid">A session identifier.</param>
        /// <param name="name">An array of strings containing the dictionary descriptions that identify the vertical dictionaries.  If set to null, vertical dictionaries will be disabled.</param>
        public static RECERR kRecSetVerticalDictionaries(Int32 sid, string[] name)
        {
            // A null array becomes a null pointer with a count of 0.
            if (name == null)
            {
                return _kRecSetVerticalDictionaries(sid, null, 0);
            }
            else
            {
                VDICTDESC[] vd = new VDICTDESC[name.Length];
                for (int i = 0; i < name.Length; i++)
                {
                    // Each description may hold at most 63 characters. A longer one, such as a
                    // 64-character name, aborts with API_PARAMETER_ERR before anything reaches
                    // native code.
                    if (name[i].Length > 63)
                    {
                        return RECERR.API_PARAMETER_ERR;
                    }
                    vd[i].desc = name[i];
                }
                // The count passed is the number of descriptors built, which equals name.Length.
                return _kRecSetVerticalDictionaries(sid, vd, vd.Length);
            }
        }
        
        /// <summary>
        /// Retrieves vertical dictionary names.  If names are named dictionaries, the parameter labels will identify the corresponding language.
        /// </summary>
        /// <param name="sid">A session identifier.</param>
        /// <param name="names">An array of strings containing the vertical dictionary names.</param>
        public static RECERR kRecGetVerticalDictionaries(Int32 sid, out String[] names)
        {
            names = null;

            int ndescrs;
            // The first pass uses a null array and size 0 and only asks for the count.
            RECERR ret = _kRecGetVerticalDictionaries(sid, null, 0, out ndescrs);
            if (ret != RECERR.REC_OK)
            {
                return ret;
            }

            // The second pass fills an array of that size. ndescrs is updated by the call, and
            // names is sized from the new value.
            VDICTDESC[] vertdict = new VDICTDESC[ndescrs];
            ret = _kRecGetVerticalDictionaries(sid, vertdict, ndescrs, out ndescrs);
            names = new string[ndescrs];
            for (int i = 0; i < ndescrs; i++)
            {
                names[i] = vertdict[i].desc;
            }

            // The result of the second call is returned; names is filled even when that result is
            // an error.
            return ret;
        }

        /// <summary>
        /// Retrieves the number of vertical dictionaries.
        /// </summary>
        /// <param name="sid">A session identifier.</param>
        /// <param name="nNames">The number of vertical dictionary names.</param>
        public static RECERR kRecGetVerticalDictionaries(Int32 sid, out int nNames)
        {
            // A count-only query, the same first pass the other overload makes.
            return _kRecGetVerticalDictionaries(sid, null, 0, out nNames);
        }

        public static RECERR kRecSetUserDictionary(Int32 sid, String pFilename)
        {
            // A null pointer is passed as the native call's third argument.
            return _kRecSetUserDictionary(sid, pFilename, IntPtr.Zero);
        }

        [Obsolete("Deprecated method")]
        public static RECERR kRecGetUserDictionary(Int32 sid, out String pFilename, out String pDefaultSection)
        {
            // Allocates a section buffer of MAXSECTNAMELEN and a file-name buffer of REC_MAX_PATH
            // characters. Their capacities are passed as they are, not doubled as in the section
            // enumerators.
            StringBuilder sb = new StringBuilder(MAXSECTNAMELEN);
            StringBuilder sb2 = new StringBuilder(REC_MAX_PATH);
            RECERR ret = _kRecGetUserDictionary(sid, sb2, sb2.Capacity,  sb, sb.Capacity);
            pFilename = sb2.ToString();
            pDefaultSection = sb.ToString();
            return ret;
        }
        public static RECERR kRecGetUserDictionary(Int32 sid, out String pFilename)
        {
            StringBuilder sb2 = new StringBuilder(REC_MAX_PATH);
            // A null pointer and a length of 0 take the place of the section buffer.
            RECERR ret = _kRecGetUserDictionary(sid, sb2, sb2.Capacity, IntPtr.Zero, 0);
            pFilename = sb2.ToString();
            return ret;
        }

        [Obsolete("Deprecated method")]
        public static RECERR kRecGetFirstSectionUD(Int32 sid, out String pSection)
        {
            StringBuilder sb = new StringBuilder(MAXSECTNAMELEN);
            // The limit is passed in bytes, at two per character.
            RECERR ret = _kRecGetFirstSectionUD(sid, sb, sb.Capacity * 2);
            pSection = sb.ToString();
            return ret;
        }

        [Obsolete("Deprecated method")]
        public static RECERR kRecGetNextSectionUD(Int32 sid, out String pSection)
        {
            StringBuilder sb = new StringBuilder(MAXSECTNAMELEN);
            RECERR ret = _kRecGetNextSectionUD(sid, sb, sb.Capacity * 2);
            pSection = sb.ToString();
            return ret;
        }

        public static RECERR kRecGetAllSectionsUD(Int32 sid, out String[] sectionnames)
        {
            List<String> sectionnameslist = new List<String>();
            sectionnames = null;

            string section;
            // Walks the sections with the deprecated first/next calls, stopping on SPL_NOMORE_WARN
            // like the dictionary walks.
            RECERR ret = kRecGetFirstSectionUD(sid, out section);
            if (ret != RECERR.REC_OK)
            {
                return ret;
            }
            sectionnameslist.Add(section);
            do
            {
                ret = kRecGetNextSectionUD(sid, out section);
                if (ret == RECERR.REC_OK)
                {
                    sectionnameslist.Add(section);
                }
            } while (ret == RECERR.REC_OK);

            // Any other code returns with sectionnames null, and the sections read so far are
            // dropped.
            if (ret != RECERR.SPL_NOMORE_WARN)   // end of list reached
            {
                return ret;
            }
            sectionnames = sectionnameslist.ToArray();
            return RECERR.REC_OK;
        }

        [Obsolete("Deprecated method")]
        public static RECERR kRecGetFirstItemUD(Int32 sid, String pSection, out String pUDitem, out UInt32 pitemattrib)
        {
            StringBuilder sb = new StringBuilder(MAXUDITEMLEN);
            // The section name is marshalled from the string; the item buffer limit is in bytes.
            RECERR ret = _kRecGetFirstItemUD(sid, pSection, sb, sb.Capacity * 2, out pitemattrib);
            pUDitem = sb.ToString();
            return ret;
        }
        public static RECERR kRecGetFirstItemUD(Int32 sid, out String pUDitem, out UInt32 pitemattrib)
        {
            StringBuilder sb = new StringBuilder(MAXUDITEMLEN);
            // A null pointer takes the place of the section name.
            RECERR ret = _kRecGetFirstItemUD(sid, IntPtr.Zero, sb, sb.Capacity * 2, out pitemattrib);
            pUDitem = sb.ToString();
            return ret;
        }

        #endregion Spell/Vertical dictionaries
    #endregion DLL Function Imports
    }//class RecAPI
} //namespace
