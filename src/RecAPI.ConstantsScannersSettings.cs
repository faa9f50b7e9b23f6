/*
 * Gathers the constants, marshalling layouts and managed wrappers in front of the
 * underscore-prefixed RecAPI entry points for dictionary and classification queries, scanners and
 * the settings tree. Most wrappers take one of three shapes: copy a returned native string pointer
 * into a managed string, hand the native call a StringBuilder or array sized here, or allocate
 * temporary unmanaged memory and free it in a finally block. Where a size is not known up front,
 * two calls are made: the paper-size query asks for a count first, and the symbolic getter retries
 * with a larger buffer. Most wrappers return the RECERR the native call produced, except where
 * they reject arguments themselves or a later size query replaces it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using OmniPageCSDK.ArgTypes;

namespace OmniPageCSDK.CAPI
{
    public sealed partial class RecAPI
    {
        public static readonly int RECAPI_VERSION = 0x8b6;


        /// <summary>
        /// Both values come from the Unicode specials block: U+FFFD is the replacement character
        /// and U+FFFF is a noncharacter, never valid text.
        /// </summary>
        public static readonly char UNICODE_REJECTED = '\uFFFD';
        public static readonly char UNICODE_MISSING = '\uFFFF';

        /// <summary>
        /// Colors fit in 24 bits (REC_WHITE is 0xFFFFFF), so these markers use bits 24, 25 and 31
        /// above that range and cannot equal any 24-bit color value.
        /// </summary>
        public static readonly uint REC_UNDEF_COLOR = 1 << 24;
        public static readonly uint REC_TRANSPARENT_COLOR = 1 << 25;
        public static readonly uint REC_DEFAULT_COLOR = 1u << 31;
        /// <summary>
        /// Sets both bit 31 and bit 24: 0x80000000 + 0x01000000 = 0x81000000, which differs from
        /// REC_DEFAULT_COLOR and from REC_UNDEF_COLOR alone.
        /// </summary>
        public static readonly uint REC_DEFAULT_BGCOLOR = REC_DEFAULT_COLOR + (1 << 24);

        public static readonly uint REC_BLACK = 0x000000;
        public static readonly uint REC_WHITE = 0xFFFFFF;

        /// <summary>
        /// DICTDESCLEN's 64 matches the SizeConst of the inline buffer in VDICTDESC below, so the
        /// two must change together.
        /// </summary>
        public static readonly int MAXSECTNAMELEN = 16;
        public static readonly int MAXCPNAMELEN = 32;
        public static readonly int DICTDESCLEN = 64;
        public static readonly int MAXUDITEMLEN = 64;

        /// <summary>
        /// Each UI_ value from UI_REGEXP on is a single distinct bit, so they can be combined with
        /// bitwise OR; UI_LITERAL is zero, with no bit set, and UI_ALWAYS_OK sets all 32 bits. Bits
        /// 0x10 to 0x40 are not assigned here.
        /// </summary>
        public static readonly uint UI_LITERAL = 0x00000000;
        public static readonly uint UI_REGEXP = 0x00000001;
        public static readonly uint UI_WLIST = 0x00000002;
        public static readonly uint UI_WLISTF = 0x00000004;
        public static readonly uint UI_CASESENSITIVE = 0x00000008;

        public static readonly uint UI_LENGTH = 0x00000080;
        public static readonly uint UI_CHSET_LWR = 0x00000100;
        public static readonly uint UI_CHSET_UPR = 0x00000200;
        public static readonly uint UI_CHSET_DIG = 0x00000400;
        public static readonly uint UI_CHSET_SPC = 0x00000800;
        public static readonly uint UI_CHSET_NUM = 0x00001000;
        public static readonly uint UI_CHSET_DOT = 0x00002000;
        public static readonly uint UI_CHSET_CMA = 0x00004000;
        public static readonly uint UI_CHSET_HYP = 0x00008000;
        public static readonly uint UI_CHSET_SLA = 0x00010000;
        public static readonly uint UI_CHSET_OTH = 0x00020000;
        public static readonly uint UI_ALWAYS_OK = 0xffffffff;

        /// <summary>
        /// IMGF_SCANNER is -1 cast to IntPtr, so it is distinct from IntPtr.Zero; IMGF_NEXTPAGE and
        /// IMGF_FIRSTPAGE are plain int values.
        /// </summary>
        public static readonly IntPtr IMGF_SCANNER = (IntPtr)(-1);
        public static readonly int IMGF_NEXTPAGE = -1;
        public static readonly int IMGF_FIRSTPAGE = 0;

        public static readonly int RSDPP_TOLERANCE = 120;

        /// <summary>
        /// 0x7fffffff is int.MaxValue, the largest value still positive when read as a signed
        /// 32-bit integer; AUTOBRIGHTNESS reuses it.
        /// </summary>
        public static readonly UInt32 SPEC_VAL = 0x7fffffff;

        /// <summary>
        /// INV_SPECID has all 32 bits set and LAST_SPECID is one below it.
        /// </summary>
        public static readonly uint INV_SPECID = 0xFFFFFFFF;
        public static readonly uint LAST_SPECID = 0xFFFFFFFE;

        /// <summary>
        /// Example: a value of 0xC5 has bits 7 and 6 set, so both suspect flags apply, and 0xC5
        /// &amp; RE_ERROR_LEVEL_MASK (0x3F) gives error level 5.
        /// </summary>
        public static readonly uint RE_SUSPECT_WORD = (uint)1 << 7;
        public static readonly uint RE_SUSPECT_THR = (uint)1 << 6;
        /// <summary>
        /// Low six bits carry the error level; bits 6 and 7 are the suspect flags above.
        /// </summary>
        public static readonly uint RE_ERROR_LEVEL_MASK = ((uint)1 << 6) - 1;

        public static readonly uint INFINITE = 0xffffffff;

        public static readonly uint AUTOBRIGHTNESS = SPEC_VAL;

        /// <summary>
        /// 1 &lt;&lt; 31 is int.MinValue, a negative constant; without unchecked, casting it to
        /// uint in a constant expression would not compile. The result is 0x80000000.
        /// </summary>
        public static readonly uint ERR_SEV_ERROR = unchecked((uint)(1 << 31));
        public static readonly uint ERR_FAC_ITF = 0x40000;

        /// <summary>
        /// Keyed by handle; each entry maps callback delegates to a bool. The outer map is a
        /// ConcurrentDictionary, the inner maps are plain Dictionary instances.
        /// </summary>
        internal static ConcurrentDictionary<IntPtr, Dictionary<ArgTypes.CHECKWORD_CB.CallBackDelegate, bool>> checkWordCallBacks = new ConcurrentDictionary<IntPtr, Dictionary<ArgTypes.CHECKWORD_CB.CallBackDelegate, bool>>();

        /// <summary>
        /// Progress-monitor delegates keyed by an int; ConcurrentDictionary lets entries be added
        /// and removed from several threads.
        /// </summary>
        internal static ConcurrentDictionary<int, ArgTypes.PROGMON_CB.CallBackDelegate> progressMonitors = new ConcurrentDictionary<int, ArgTypes.PROGMON_CB.CallBackDelegate>();

        /// <summary>
        /// Sequential layout with Pack = 2 fixes field order and 2-byte alignment, so this class
        /// maps field for field onto a native structure of function pointers; reordering, adding or
        /// removing fields changes that mapping. Each delegate is marshalled as a raw function
        /// pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        [SecuritySafeCritical]
        internal sealed class _IOSTREAM_CB
        {
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ArgTypes.IOStreamCB.ROpenStreamDelegate o;

            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ArgTypes.IOStreamCB.read_stream_fDelegate rread_stream;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ArgTypes.IOStreamCB.write_stream_fDelegate rwrite_stream;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ArgTypes.IOStreamCB.tell_stream_fDelegate rtell_stream;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ArgTypes.IOStreamCB.seek_stream_fDelegate rseek_stream;

            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ArgTypes.IOStreamCB.RCloseStreamDelegate c;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ArgTypes.IOStreamCB.access_stream_fDelegate raccess_stream;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ArgTypes.IOStreamCB.commit_stream_fDelegate rcommit_stream;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ArgTypes.IOStreamCB.trim_stream_fDelegate rtrim_stream;

            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ArgTypes.IOStreamCB.is_stream_fDelegate i;
        }


        /// <summary>
        /// ByValTStr with SizeConst 64 stores the text inline as a fixed 64-character buffer; the
        /// marshaller truncates longer strings to fit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private struct VDICTDESC
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string desc;
        }

        /// <summary>
        /// id holds an unmanaged ANSI string that kRecSettingCreateInt and
        /// kRecSettingCreateIntArray allocate before their native call and free after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        private struct _SEnumTypeElement
        {
            public IntPtr id;
            public int val;
        }

        #region Expose new API here
        /// <summary>
        /// The native call returns a pointer to a UTF-16 string, which is copied into a managed
        /// string before _kRecFree releases the buffer, so these two steps cannot swap. The copy
        /// runs whatever rc is; a zero pointer makes PtrToStringUni return null, replacing the
        /// empty-string default.
        /// </summary>
        internal static RECERR kRecGetDCMetaWords(IntPtr hDCProject, LANGUAGES lang, out string pMetaWordsXml)
        {
            pMetaWordsXml = string.Empty;
            IntPtr pMetaWordsXmlTemp;
            RECERR rc = _kRecGetDCMetaWords(hDCProject, lang, out pMetaWordsXmlTemp);
            pMetaWordsXml = Marshal.PtrToStringUni(pMetaWordsXmlTemp);
            _kRecFree(pMetaWordsXmlTemp);
            return rc;
        }

        /// <summary>
        /// Same copy-then-free sequence as kRecGetDCMetaWords, here for the stop-word text;
        /// kRecGetDCClassNGrams and kRecCheckDCProject below repeat it.
        /// </summary>
        internal static RECERR kRecGetDCStopWords(IntPtr hDCProject, LANGUAGES lang, out string pStopWords)
        {
            pStopWords = string.Empty;
            IntPtr pStopWordsTemp;
            RECERR rc = _kRecGetDCStopWords(hDCProject, lang, out pStopWordsTemp);
            pStopWords = Marshal.PtrToStringUni(pStopWordsTemp);
            _kRecFree(pStopWordsTemp);
            return rc;
        }

        internal static RECERR kRecGetDCClassNGrams(IntPtr hDCClass, LANGUAGES lang, out string pNGramsXml)
        {
            pNGramsXml = string.Empty;
            IntPtr pNGramsXmlTemp;
            RECERR rc = _kRecGetDCClassNGrams(hDCClass, lang, out pNGramsXmlTemp);
            pNGramsXml = Marshal.PtrToStringUni(pNGramsXmlTemp);
            _kRecFree(pNGramsXmlTemp);
            return rc;
        }

        internal static RECERR kRecCheckDCProject(int sid, IntPtr hDCProject, out string pInfo)
        {
            pInfo = string.Empty;
            IntPtr pInfoTemp;
            RECERR rc = _kRecCheckDCProject(sid, hDCProject, out pInfoTemp);
            pInfo = Marshal.PtrToStringUni(pInfoTemp);
            _kRecFree(pInfoTemp);
            return rc;
        }

        /// <summary>
        /// The buffer holds REC_MAX_PATH characters and its capacity is passed as the size limit;
        /// the match is whatever text the native call leaves in it.
        /// </summary>
        internal static RECERR ClassifyPageT(string pLibraryPath, string FileName, out string pMatch)
        {
            StringBuilder match = new StringBuilder(REC_MAX_PATH);
            var rc = _ClassifyPageT(pLibraryPath, FileName, match, match.Capacity);
            pMatch = match.ToString();
            return rc;
        }

		/// <summary>
		/// pCellInfo is created before the call, so the caller receives a CELL_INFO instance even
		/// when the native call fails.
		/// </summary>
		public static RECERR kRecGetOCRCellInfo(IntPtr hPage, IMAGEINDEX iiImg, int xZone, int CellIndex, out CELL_INFO pCellInfo)
        {
			pCellInfo = new CELL_INFO();
            return _kRecGetOCRCellInfo(hPage, iiImg, xZone, CellIndex, pCellInfo);
        }

        public static RECERR kRecGetAutoBarTypes(int sid, out BAR_ENA[] pBarEna)
        {
            // The array has BOUNDARIES entries, one per bar type, for the native call to fill.
            pBarEna = new BAR_ENA[(int)BAR_TYPE.BOUNDARIES];
            return _kRecGetAutoBarTypes(sid, pBarEna);
        }

        /// <summary>
        /// The native call returns a count and one block that the loop reads as that many
        /// consecutive zero-terminated UTF-16 names. A zero count returns a null array rather than
        /// an empty one, with rc passed through.
        /// </summary>
        public static RECERR kRecGetAllScanners(out string[] pScanners)
        {
            IntPtr pScannersPtr = System.IntPtr.Zero;
            int iNumScanners = 0;
            RECERR rc = RECERR.API_ERROR_ERR;
            rc = _kRecGetAllScanners(out iNumScanners, out pScannersPtr);
            if (iNumScanners == 0)
            {
                pScanners = null;
                return rc;
            }

            // The finally hands the block to _kRecDeleteScannerNames even if reading a name
            // throws, so the native list is released once the names are copied.
            try
            {
                pScanners = new string[iNumScanners];
                IntPtr pptr = pScannersPtr;
                for (int i = 0; i < iNumScanners; i++)
                {
                    pScanners[i] = Marshal.PtrToStringUni(pptr);
                    // Each name occupies 2 bytes per UTF-16 character plus a 2-byte terminator, so
                    // the next one starts 2 * Length + 2 bytes on; e.g. "ABC" advances the pointer
                    // by 8 bytes.
                    pptr = pptr + 2 * pScanners[i].Length + 2;
                }
            }
            finally
            {
                _kRecDeleteScannerNames(pScannersPtr);
            }
            return rc;
        }

        /// <summary>
        /// Same parsing and release as kRecGetAllScanners, but the list is requested for the given
        /// sid.
        /// </summary>
        public static RECERR kRecGetScanners(int sid, out string[] pScanners)
        {
            IntPtr pScannersPtr = System.IntPtr.Zero;
            int iNumScanners = 0;
            RECERR rc = RECERR.API_ERROR_ERR;
            rc = _kRecGetScanners(sid, out iNumScanners, out pScannersPtr);
            if (iNumScanners == 0)
            {
                pScanners = null;
                return rc;
            }

            try
            {
                pScanners = new string[iNumScanners];
                IntPtr pptr = pScannersPtr;
                for (int i = 0; i < iNumScanners; i++)
                {
                    pScanners[i] = Marshal.PtrToStringUni(pptr);
                    pptr = pptr + 2 * pScanners[i].Length + 2;
                }
            }
            finally
            {
                _kRecDeleteScannerNames(pScannersPtr);
            }
            return rc;
        }

        public static RECERR kRecScanInit(IntPtr hWnd, string pScanIni, SCAN_INI iniLoc, string pISIScustID)
        {
            return _kRecScanInit(hWnd, pScanIni, iniLoc, pISIScustID);
        }

        /// <summary>
        /// Overload without a window handle; IntPtr.Zero is passed in its place.
        /// </summary>
        public static RECERR kRecScanInit(string pScanIni, SCAN_INI iniLoc, string pISIScustID)
        {
            return _kRecScanInit(IntPtr.Zero, pScanIni, iniLoc, pISIScustID);
        }

        /// <summary>
        /// Both wizard overloads forward to the handle-taking versions with IntPtr.Zero as the
        /// window handle.
        /// </summary>
        public static RECERR kRecScannerWizard(string pProduct)
        {
            return kRecScannerWizard(IntPtr.Zero, pProduct);
        }

        public static RECERR kRecScannerWizardByName(string pScanner, string pProduct, bool bSilent)
        {
            return kRecScannerWizardByName(IntPtr.Zero, pScanner, pProduct, bSilent);
        }

        /// <summary>
        /// The third native argument is always IntPtr.Zero from this wrapper.
        /// </summary>
        public static RECERR kRecSetScannerSelected(int sid, string pScanner)
        {
            return _kRecSetScannerSelected(sid, pScanner, IntPtr.Zero);
        }

        /// <summary>
        /// The returned pointer is read as UTF-16; a zero pointer gives a null pScanner.
        /// kRecGetScanner below does the same.
        /// </summary>
        public static RECERR kRecGetScannerSelected(int sid, out string pScanner)
        {
            IntPtr pScannerPtr;
            RECERR rc = _kRecGetScannerSelected(sid, out pScannerPtr);
            pScanner = Marshal.PtrToStringUni(pScannerPtr);
            return rc;
        }

        public static RECERR kRecGetScanner(int sid, out string pScanner)
        {
            IntPtr pScannerPtr;
            RECERR rc = _kRecGetScanner(sid, out pScannerPtr);
            pScanner = Marshal.PtrToStringUni(pScannerPtr);
            return rc;
        }

        /// <summary>
        /// The manufacturer, model and version queries each use a 256-character StringBuilder and
        /// pass the same 256 as the limit, so buffer size and limit must change together.
        /// </summary>
        public static RECERR kRecGetScannerManufacturer(int sid, out string pManufacturer)
        {
            StringBuilder manufacturer = new StringBuilder(256);
            RECERR rc = _kRecGetScannerManufacturer(sid, manufacturer, 256);
            pManufacturer = manufacturer.ToString();
            return rc;
        }

        public static RECERR kRecGetScannerModel(int sid, out string pModel)
        {
            System.Text.StringBuilder model = new System.Text.StringBuilder(256);
            RECERR rc = _kRecGetScannerModel(sid, model, 256);
            pModel = model.ToString();
            return rc;
        }

        public static RECERR kRecGetScannerVersion(int sid, out string pVersion)
        {
            StringBuilder version = new StringBuilder(256);
            RECERR rc = _kRecGetScannerVersion(sid, version, 256);
            pVersion = version.ToString();
            return rc;
        }

        /// <summary>
        /// Capacity is the shorter array's length, so the native call is never told there is room
        /// beyond either array; e.g. 10 paper sizes and 8 orientations give a size of 8. Any count
        /// written back to size is discarded here.
        /// </summary>
        public static RECERR kRecGetScannerSizesSupported(int sid, RSDPP[] PaperSizes, RSDPO[] Orientations, RSDPS PaperSource)
        {
            UIntPtr size = (UIntPtr)Math.Min(PaperSizes.Length, Orientations.Length);

            return _kRecGetScannerSizesSupported(sid, ref size, PaperSizes, Orientations, PaperSource);
        }

        /// <summary>
        /// A caller-chosen size larger than the shorter array throws ArgumentOutOfRangeException
        /// before the native call; afterwards size holds whatever that call left in it.
        /// </summary>
        public static RECERR kRecGetScannerSizesSupported(int sid, ref UIntPtr size, RSDPP[] PaperSizes, RSDPO[] Orientations, RSDPS PaperSource)
        {
            if ((int)size > Math.Min(PaperSizes.Length, Orientations.Length))
                throw new ArgumentOutOfRangeException("size");

            return _kRecGetScannerSizesSupported(sid, ref size, PaperSizes, Orientations, PaperSource);
        }

        /// <summary>
        /// Two passes: the first call gets null arrays and a zero size to learn the count, then
        /// arrays of exactly that length are allocated and the call repeats. A first result of 5
        /// gives five RSDPP and five RSDPO slots; a failing first call leaves both outputs null.
        /// </summary>
        public static RECERR kRecGetScannerSizesSupported(int sid, out RSDPP[] PaperSizes, out RSDPO[] Orientations, RSDPS PaperSource)
        {
            UIntPtr size = UIntPtr.Zero;
            RECERR rc = _kRecGetScannerSizesSupported(sid, ref size, null, null, PaperSource);
            if (rc != RECERR.DONE_OK)
            {
                PaperSizes = null;
                Orientations = null;
                return rc;
            }

            PaperSizes = new RSDPP[(int)size];
            Orientations = new RSDPO[(int)size];
            return _kRecGetScannerSizesSupported(sid, ref size, PaperSizes, Orientations, PaperSource);
        }

        /// <summary>
        /// SIZE and RECT are passed by ref from this method's parameter copies, so any change the
        /// native call makes is not visible to the caller.
        /// </summary>
        public static RECERR kRecSetScanPaperSize(int sid, SIZE pPaperSize)
        {
            return _kRecSetScanPaperSize(sid, ref pPaperSize);
        }

        public static RECERR kRecSetScanArea(int sid, RECT pRect)
        {
            return _kRecSetScanArea(sid, ref pRect);
        }

        /// <summary>
        /// The using block disposes callback when this call ends, whether the scan returns or
        /// throws; a null callback is allowed and sends a null delegate to the native call.
        /// </summary>
        public static RECERR kRecScanPages(int sid, string pImgFile, IMF_FORMAT ImgFileFormat, ONETOUCH_CB callback)
        {
            RECERR rc = RECERR.API_ERROR_ERR;
            using (callback)
            {
                ArgTypes.ONETOUCH_CB.CallBackDelegate callbackDelegate = null;
                if (callback != null)
                {
                    callbackDelegate = new ArgTypes.ONETOUCH_CB.CallBackDelegate(callback.OneTouchCallBack);
                }
                rc = _kRecScanPages(sid, pImgFile, ImgFileFormat, callbackDelegate, IntPtr.Zero);
            }
            return rc;
        }

        #region ------------Setting API---------------
        /// <summary>
        /// The four-argument native call always gets IntPtr.Zero as its last argument here;
        /// overloads without a root pass IntPtr.Zero as the root.
        /// </summary>
        public static RECERR kRecSettingGetHandle(IntPtr root_of_query, string symb_name, out IntPtr ret_handle)
        {
            return _kRecSettingGetHandle(root_of_query, symb_name, out ret_handle, IntPtr.Zero);
        }

        /// <summary>
        /// Forwards to the overload that takes a root and has_setting, with IntPtr.Zero as the
        /// root.
        /// </summary>
        public static RECERR kRecSettingGetHandle(string symb_name, out IntPtr ret_handle, [MarshalAs(UnmanagedType.Bool)] out bool has_setting)
        {
            return kRecSettingGetHandle(IntPtr.Zero, symb_name, out ret_handle, out has_setting);
        }
        public static RECERR kRecSettingGetHandle(string symb_name, out IntPtr ret_handle)
        {
            return _kRecSettingGetHandle(IntPtr.Zero, symb_name, out ret_handle, IntPtr.Zero);
        }

        /// <summary>
        /// Setting names are read as ANSI text, unlike the UTF-16 scanner names.
        /// </summary>
        public static RECERR kRecSettingGetName(IntPtr node, out string the_name)
        {
            IntPtr pNodeNamePtr;
            RECERR rc = _kRecSettingGetName(node, out pNodeNamePtr);
            the_name = Marshal.PtrToStringAnsi(pNodeNamePtr);
            return rc;
        }

        /// <summary>
        /// The first child is fetched as the next child after IntPtr.Zero.
        /// </summary>
        public static RECERR kRecSettingGetFirstChild(IntPtr the_parent, out IntPtr the_child)
        {
            return kRecSettingGetNextChild(the_parent, IntPtr.Zero, out the_child);
        }

        /// <summary>
        /// kRecSettingGetString reads the value as ANSI and kRecSettingGetUString below as UTF-16;
        /// in both a zero pointer yields null.
        /// </summary>
        public static RECERR kRecSettingGetString(int sid, IntPtr sett, out string the_value)
        {
            IntPtr pSettValuePtr;
            RECERR rc = _kRecSettingGetString(sid, sett, out pSettValuePtr);
            the_value = Marshal.PtrToStringAnsi(pSettValuePtr);
            return rc;
        }

        public static RECERR kRecSettingGetUString(int sid, IntPtr sett, out string the_value)
        {
            IntPtr pSettValuePtr;
            RECERR rc = _kRecSettingGetUString(sid, sett, out pSettValuePtr);
            the_value = Marshal.PtrToStringUni(pSettValuePtr);
            return rc;
        }

        /// <summary>
        /// The native call returns only a pointer, so the element count comes from
        /// kRecSettingGetSizeOfArray and that many ints are copied into a new managed array; rc
        /// then becomes the size query's result. If the first call fails the output is null.
        /// </summary>
        public static RECERR kRecSettingGetIntArray(int sid, IntPtr sett, out int[] the_value)
        {
            IntPtr pSettValuePtr;
            RECERR rc = _kRecSettingGetIntArray(sid, sett, out pSettValuePtr);
            if (rc == RECERR.DONE_OK)
            {
                int iArraySize = 0;
                rc = kRecSettingGetSizeOfArray(sett, out iArraySize);
                the_value = new int[iArraySize];
                Marshal.Copy(pSettValuePtr, the_value, 0, iArraySize);
            }
            else
                the_value = null;
            return rc;
        }

        /// <summary>
        /// Same pointer-then-size copy as kRecSettingGetIntArray, for doubles.
        /// </summary>
        public static RECERR kRecSettingGetDoubleArray(int sid, IntPtr sett, out double[] the_value)
        {
            IntPtr pSettValuePtr;
            RECERR rc = _kRecSettingGetDoubleArray(sid, sett, out pSettValuePtr);
            if (rc == RECERR.DONE_OK)
            {
                int iArraySize = 0;
                rc = kRecSettingGetSizeOfArray(sett, out iArraySize);
                the_value = new double[iArraySize];
                Marshal.Copy(pSettValuePtr, the_value, 0, iArraySize);
            }
            else
                the_value = null;
            return rc;
        }

        public static RECERR kRecSettingGetStringDefault(IntPtr sett, out string the_default)
        {
            IntPtr pDefaultValuePtr;
            RECERR rc = _kRecSettingGetStringDefault(sett, out pDefaultValuePtr);
            the_default = Marshal.PtrToStringAnsi(pDefaultValuePtr);
            return rc;
        }

        public static RECERR kRecSettingGetUStringDefault(IntPtr sett, out string the_default)
        {
            IntPtr pDefaultValuePtr;
            RECERR rc = _kRecSettingGetUStringDefault(sett, out pDefaultValuePtr);
            the_default = Marshal.PtrToStringUni(pDefaultValuePtr);
            return rc;
        }

        /// <summary>
        /// Same steps as the current-value array getters, but reading the setting's default; the
        /// double variant below matches.
        /// </summary>
        public static RECERR kRecSettingGetIntArrayDefault(IntPtr sett, out int[] the_value)
        {
            IntPtr pDefaultValuePtr;
            RECERR rc = _kRecSettingGetIntArrayDefault(sett, out pDefaultValuePtr);
            if (rc == RECERR.DONE_OK)
            {
                int iArraySize = 0;
                rc = kRecSettingGetSizeOfArray(sett, out iArraySize);
                the_value = new int[iArraySize];
                Marshal.Copy(pDefaultValuePtr, the_value, 0, iArraySize);
            }
            else
                the_value = null;
            return rc;
        }

        public static RECERR kRecSettingGetDoubleArrayDefault(IntPtr sett, out double[] the_value)
        {
            IntPtr pDefaultValuePtr;
            RECERR rc = _kRecSettingGetDoubleArrayDefault(sett, out pDefaultValuePtr);
            if (rc == RECERR.DONE_OK)
            {
                int iArraySize = 0;
                rc = kRecSettingGetSizeOfArray(sett, out iArraySize);
                the_value = new double[iArraySize];
                Marshal.Copy(pDefaultValuePtr, the_value, 0, iArraySize);
            }
            else
                the_value = null;
            return rc;
        }

        /// <summary>
        /// Starts with a 32-character buffer and passes its length by ref so the native call can
        /// report the length it needs.
        /// </summary>
        public static RECERR kRecSettingGetSymbolic(int sid, IntPtr sett, out string the_value)
        {
            uint iLength = 32;
            StringBuilder builder = new StringBuilder(32);
            RECERR rc = _kRecSettingGetSymbolic(sid, sett, builder, ref iLength);
            // A parameter error is taken as "buffer too small": the needed length comes back in
            // iLength and the call is retried once with a larger builder.
            if (rc == RECERR.STSMN_PARAMETER_ERR)
            {
                // EnsureCapacity returns the capacity actually reached; if it is still below the
                // reported iLength, the method stops with a null value and the parameter error.
                // Otherwise, e.g. with a reported length of 100, the builder grows to at least 100
                // and the call runs once more, and its result is returned as is.
                if (builder.EnsureCapacity((int)iLength) < iLength)
                {
                    the_value = null;
                    return rc;
                }
                rc = _kRecSettingGetSymbolic(sid, sett, builder, ref iLength);
            }
            the_value = builder.ToString();
            return rc;
        }

        /// <summary>
        /// The single-output overloads below call separate entry points and pass IntPtr.Zero for
        /// the output they do not need.
        /// </summary>
        public static RECERR kRecSettingGetEnumElement(IntPtr sett, int index, out string str_value, out int int_value)
        {
            IntPtr pStrValuePtr;
            RECERR rc = _kRecSettingGetEnumElement(sett, index, out pStrValuePtr, out int_value);
            str_value = Marshal.PtrToStringAnsi(pStrValuePtr);
            return rc;
        }

        public static RECERR kRecSettingGetEnumElement(IntPtr sett, int index, out int int_value)
        {
            return _kRecSettingGetEnumElement_IntValue(sett, index, System.IntPtr.Zero, out int_value);
        }

        public static RECERR kRecSettingGetEnumElement(IntPtr sett, int index, out string str_value)
        {
            IntPtr pStrValuePtr;

            RECERR rc = _kRecSettingGetEnumElement_StrValue(sett, index, out pStrValuePtr, System.IntPtr.Zero);
            str_value = Marshal.PtrToStringAnsi(pStrValuePtr);
            return rc;
        }

        /// <summary>
        /// The array must hold at least as many elements as the setting reports: for a size of 4, a
        /// 3-element array returns STSMN_PARAMETER_ERR while 4 or more go through. The length check
        /// runs before the size query's rc is examined.
        /// </summary>
        public static RECERR kRecSettingSetIntArray(int sid, IntPtr sett, int[] new_value)
        {
            int iArraySize = 0;
            RECERR rc = kRecSettingGetSizeOfArray(sett, out iArraySize);
            if (iArraySize > new_value.Length)
                return RECERR.STSMN_PARAMETER_ERR;
            else if (rc != RECERR.DONE_OK)
                return rc;
            return _kRecSettingSetIntArray(sid, sett, new_value);
        }

        /// <summary>
        /// Same length rule as kRecSettingSetIntArray, for doubles.
        /// </summary>
        public static RECERR kRecSettingSetDoubleArray(int sid, IntPtr sett, double[] new_value)
        {
            int iArraySize = 0;
            RECERR rc = kRecSettingGetSizeOfArray(sett, out iArraySize);
            if (iArraySize > new_value.Length)
                return RECERR.STSMN_PARAMETER_ERR;
            else if (rc != RECERR.DONE_OK)
                return rc;
            return _kRecSettingSetDoubleArray(sid, sett, new_value);
        }

        /// <summary>
        /// STS_ENUM needs a non-empty element list; otherwise created_setting is zero and
        /// API_PARAMETER_ERR returns before any allocation. Other types accept null elements, which
        /// reach the native call as null.
        /// </summary>
        public static RECERR kRecSettingCreateInt(out IntPtr created_setting, STSTYPES type, IntPtr root_of_creation,
            string symb_name, STSFLAGS flags, int def_value, ArgTypes.SEnumTypeElement[] enum_elements)
        {
            if (type == STSTYPES.STS_ENUM)
            {
                if (enum_elements == null || enum_elements.Length == 0)
                {
                    created_setting = IntPtr.Zero;
                    return RECERR.API_PARAMETER_ERR;
                }
            }

            // One slot more than the input is allocated and never filled, so the native call
            // receives the entries followed by a zeroed element with a null id and value 0.
            _SEnumTypeElement[] enumEles = enum_elements != null ? new _SEnumTypeElement[enum_elements.Length + 1] : null;
            RECERR rc = RECERR.API_ERROR_ERR;

            try
            {
                if (enum_elements != null)
                {
                    for (int i = 0; i < enum_elements.Length; i++)
                    {
                        enumEles[i].val = enum_elements[i].val;
                        // Each id is copied into unmanaged ANSI memory that this method owns only
                        // for the duration of the call.
                        enumEles[i].id = Marshal.StringToHGlobalAnsi(enum_elements[i].id);
                    }
                }
                rc = _kRecSettingCreateInt(out created_setting, type, root_of_creation, symb_name, flags, def_value, enumEles);
            }
            finally
            {
                // Freeing skips zero ids, which covers the trailing slot and any slots not reached
                // if an allocation threw partway through the loop.
                if (enumEles != null)
                {
                    for (int i = 0; i < enumEles.Length; i++)
                    {
                        if (enumEles[i].id != IntPtr.Zero)
                            Marshal.FreeHGlobal(enumEles[i].id);
                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// Passes IntPtr.Zero as the root; the overloads below also pass null elements, which still
        /// fails for STS_ENUM.
        /// </summary>
        public static RECERR kRecSettingCreateInt(out IntPtr created_setting, STSTYPES type,
            string symb_name, STSFLAGS flags, int def_value, ArgTypes.SEnumTypeElement[] enum_elements)
        {
            return kRecSettingCreateInt(out created_setting, type, System.IntPtr.Zero, symb_name, flags, def_value, enum_elements);
        }

        public static RECERR kRecSettingCreateInt(out IntPtr created_setting, STSTYPES type, IntPtr root_of_creation,
            string symb_name, STSFLAGS flags, int def_value)
        {
            return kRecSettingCreateInt(out created_setting, type, root_of_creation, symb_name, flags, def_value, null);
        }

        public static RECERR kRecSettingCreateInt(out IntPtr created_setting, STSTYPES type,
            string symb_name, STSFLAGS flags, int def_value)
        {
            return kRecSettingCreateInt(out created_setting, type, System.IntPtr.Zero, symb_name, flags, def_value);
        }

        /// <summary>
        /// Same element marshalling as kRecSettingCreateInt; here STS_ARRAY_ENUM and STS_SET
        /// require elements. The count sent is def_values.Length, so def_values must not be null.
        /// </summary>
        public static RECERR kRecSettingCreateIntArray(out IntPtr created_setting, STSTYPES type, IntPtr root_of_creation,
            string symb_name, STSFLAGS flags, int[] def_values, ArgTypes.SEnumTypeElement[] enum_elements)
        {
            if (type == STSTYPES.STS_ARRAY_ENUM || type == STSTYPES.STS_SET)
            {
                if (enum_elements == null || enum_elements.Length == 0)
                {
                    created_setting = IntPtr.Zero;
                    return RECERR.API_PARAMETER_ERR;
                }
            }
            _SEnumTypeElement[] enumEles = enum_elements != null ? new _SEnumTypeElement[enum_elements.Length + 1] : null;
            RECERR rc = RECERR.API_ERROR_ERR;

            try
            {
                if (enum_elements != null)
                {
                    for (int i = 0; i < enum_elements.Length; i++)
                    {
                        enumEles[i].val = enum_elements[i].val;
                        enumEles[i].id = Marshal.StringToHGlobalAnsi(enum_elements[i].id);
                    }
                }
                rc = _kRecSettingCreateIntArray(out created_setting, type, root_of_creation, symb_name, def_values.Length, flags, def_values, enumEles);
            }
            finally
            {
                if (enumEles != null)
                {
                    for (int i = 0; i < enumEles.Length; i++)
                    {
                        if (enumEles[i].id != IntPtr.Zero)
                            Marshal.FreeHGlobal(enumEles[i].id);
                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// The element count sent is def_value.Length, so def_value must not be null.
        /// </summary>
        public static RECERR kRecSettingCreateDoubleArray(out IntPtr created_setting, IntPtr root_of_creation,
            string symb_name, STSFLAGS flags, double[] def_value)
        {
            return _kRecSettingCreateDoubleArray(out created_setting, root_of_creation, symb_name, def_value.Length, flags, def_value);
        }

        /// <summary>
        /// Forwards with IntPtr.Zero as the second argument.
        /// </summary>
        public static RECERR kRecSettingSave(int sid, string filename, bool save_all, bool append)
        {
            return kRecSettingSave(sid, IntPtr.Zero, filename, save_all, append);
        }
        #endregion
        #endregion

    }
}
