/*
 * Exposes a native OCR and document library to managed callers through P/Invoke. Private extern
 * declarations are reached through public static wrappers, which allocate the result objects that
 * the native side fills and marshal string arrays into null-terminated arrays of UTF-16 pointers
 * that are freed in finally blocks. Native handles for sessions (sid), documents (hDoc), pages and
 * text searches (hFt) pass through unchanged, so callers own their lifetime. Initialising and
 * quitting also clear the callback collections held by RecAPI, and initialising refreshes the
 * Settings handles. Output formats are listed by a first/next pair whose position is kept on the
 * native side.
 */
using OmniPageCSDK.ArgTypes;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace OmniPageCSDK.CAPI
{
    /// <summary>
    /// Non-forms RecAPIPlus functions and forms related RecAPIPlus functions
    /// </summary>
    [SecuritySafeCritical]
    public sealed class RecAPIPlus
    {
    #region RecAPIPlus_DLL_Functions
      /// <summary>
      /// Library name shared by every DllImport below; the runtime's probing adds the platform file
      /// extension when it loads the library.
      /// </summary>
      private const string RECAPIPLUSDLL = "recapiplus";
      /// <summary>
      /// Base for the buffer sizes in the out-string overloads: 256 / 4 gives a 64-character
      /// StringBuilder, and 256 / 2 gives the 128 passed as its length, which is the 64 characters
      /// times two bytes each.
      /// </summary>
      internal const int _FT_TEXTLEN = 256;

    /// <summary>
    /// The W entry point with CharSet.Unicode marshals both names as UTF-16; it is private because
    /// RecInitPlus must also reset callbacks and settings after it runs.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecInitPlusW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecInitPlus(string companyName, string productName);

    /// <summary>
    /// Private so that RecQuitPlus can clear the managed callback collections after the native
    /// shutdown.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecQuitPlus", CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecQuitPlus();

    /// <summary>
    /// Writes the settings of session sid to the named file; RecLoadSettings below reads such a
    /// file back into a session.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecSaveSettingsW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecSaveSettings(int sid, string stsFilename);

    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecLoadSettingsW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecLoadSettings(int sid, string stsFilename);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecSetDefaultSettings(int sid);

    /// <summary>
    /// Sets the OCR thread count for one session; RecGetOCRThreadCount reads the value back through
    /// an out int.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecSetOCRThreadCount(int sid, int thCount);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecGetOCRThreadCount(int sid, out int thCount);

    /// <summary>
    /// On success hDoc receives the native document handle that the page, conversion, search and
    /// store functions here take as their hDoc argument.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecCreateDocW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecCreateDoc(int sid, string DocFile, out IntPtr hDoc, DOCOPENMODE mode);

    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecOpenDocW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecOpenDoc(int sid, string DocFile, out IntPtr hDoc);

    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecDeleteDocW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecDeleteDoc(string DocName);

    /// <summary>
    /// No parameter is a string, so CharSet.Ansi has no effect on how this call is marshalled.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecCloseDoc(int sid, IntPtr hDoc);

    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecSaveDocW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecSaveDoc(int sid, IntPtr hDoc, string DocFile);

    /// <summary>
    /// The page functions below pass iPage straight to the native side with no managed range check,
    /// so an out-of-range index shows up only in the returned RECERR.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecGetPageCount(int sid, IntPtr hDoc, out int nPages);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecInsertPage(int sid, IntPtr hDoc, IntPtr hPage, int iPage);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecUpdatePage(int sid, IntPtr hDoc, int iPage, IntPtr hPage);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecGetPage(int sid, IntPtr hDoc, int iPage, out IntPtr hPage);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecDeletePage(int sid, IntPtr hDoc, int iPage);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecMovePage(int sid, IntPtr hDoc, int iPageFrom, int iPageTo);

    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecConvert2DocW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecConvert2Doc(int sid, IntPtr hDoc, string outputFilename);

    /// <summary>
    /// [Out] on a reference-type argument makes the marshaller copy the fields written natively
    /// back into the object that the wrapper allocated.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecGetPageStatistics", CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecGetPageStatistics(int sid, IntPtr hDoc, int iPage, [Out] STATISTIC stat);

    /// <summary>
    /// The four overloads bind to one entry point and differ only in how the image list and
    /// callback are typed; the wrapper picks one by the static types of its arguments, passing
    /// IntPtr.Zero for whichever is absent.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecProcessPagesExW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecProcessPagesEx(int sid, [MarshalAs(UnmanagedType.LPWStr)] string pDocFile, IntPtr pImageFiles,
        [MarshalAs(UnmanagedType.FunctionPtr)] ONETOUCH_CB.CallBackDelegate cb, IntPtr context);

    /// <summary>
    /// Used when there are both images and a callback: the IntPtr[] is marshalled as a pointer to
    /// its first element, so the trailing zero entry ends the list for the native side.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecProcessPagesExW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecProcessPagesEx(int sid, [MarshalAs(UnmanagedType.LPWStr)] string pDocFile, [In] IntPtr[] pImageFiles,
        [MarshalAs(UnmanagedType.FunctionPtr)] ONETOUCH_CB.CallBackDelegate cb, IntPtr context);

    /// <summary>
    /// Used with an image list but no callback, in which case IntPtr.Zero stands in for the
    /// function pointer.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecProcessPagesExW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecProcessPagesEx(int sid, string pDocFile, IntPtr[] pImageFiles, IntPtr cb, IntPtr context);

    /// <summary>
    /// Used when neither an image list nor a callback is given, so every pointer argument is zero.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecProcessPagesExW", CallingConvention = CallingConvention.StdCall,CharSet=CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecProcessPagesEx(int sid, string pDocFile, IntPtr pImageFiles, IntPtr cb, IntPtr context);

    /// <summary>
    /// ref IntPtr receives the head of a native linked list, which RecGetRPPErrorList walks node by
    /// node.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecGetRPPErrorList", CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecGetRPPErrorList(ref IntPtr rppErrs);

    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecExecuteWorkflowW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecExecuteWorkflow(int sid, string workflowFilename);

    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecSetOutputFormatW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecSetOutputFormat(int sid, string formatName);

    /// <summary>
    /// len is passed in bytes by every wrapper here: capacity × 2 for caller buffers, or 128 for
    /// the internal 64-character buffer.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecGetOutputFormatW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecGetOutputFormat(int sid, StringBuilder formatName, int len);

    /// <summary>
    /// No session or handle is passed, so the native side holds the enumeration position between
    /// this call and RecGetNextOutputFormat.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecGetFirstOutputFormatW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecGetFirstOutputFormat(StringBuilder formatName, int len);
    
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecGetNextOutputFormatW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecGetNextOutputFormat(StringBuilder formatName, int len);

    /// <summary>
    /// Fills the caller-visible OUTPUTCONVERTERINFO through [Out], the same way as the page
    /// statistics call.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecGetOutputFormatInfoW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecGetOutputFormatInfo(string formatName, [Out] OUTPUTCONVERTERINFO pInfo);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecGetOutputSettingsHandle(int sid, out IntPtr hSetting);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecSetOutputLevel(int sid, OUTPUTLEVEL outLevel);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecGetOutputLevel(int sid, out OUTPUTLEVEL outLevel);

    /// <summary>
    /// wordlist is the null-terminated pointer array built by RecFindTextFirst; hFt is the search
    /// handle that later Next, ProcessText, RedactText and FindTextClose calls take.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecFindTextFirst", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecFindTextFirst(IntPtr hDoc,
        int page, int position, IntPtr[] wordlist, FindTextFlags flags,
	    int wordEnvLen, out IntPtr hFt, [Out] FoundText ft);

    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecFindTextNext", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecFindTextNext(IntPtr hFt, [Out] FoundText ft);

    /// <summary>
    /// [In] sends ft to native code only, so nothing is copied back; set is marshalled as a 4-byte
    /// BOOL.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecProcessText(IntPtr hFt, [In] FoundText ft, FindTextAction flags, [MarshalAs(UnmanagedType.Bool)] bool set);

    /// <summary>
    /// [In, Out] copies ft both ways, so any fields changed by the native call appear in the
    /// caller's object afterwards.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecRedactText(IntPtr hFt, [In, Out] FoundText ft);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecExecuteRedaction(IntPtr hDoc);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecFindTextClose(IntPtr hFt);

    /// <summary>
    /// inputFormFiles is a null-terminated UTF-16 pointer array, built and freed by
    /// RecProcessFormPagesPDF.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecProcessFormPagesPDFW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecProcessFormPagesPDF(
        int sid,
        string sampleFormFile,
        string pageRange,
        [In] IntPtr[] inputFormFiles,
        string outputDTXTFile
    );

    /// <summary>
    /// Takes two separate null-terminated pointer arrays, one for template files and one for form
    /// files, built by RecProcessFormPagesTemplate.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecProcessFormPagesTemplateW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecProcessFormPagesTemplate(
        int sid,
        [In] IntPtr[] inputFormTemplFiles,
        [In] IntPtr[] inputFormFiles,
        string outputDTXTFile
    );

    /// <summary>
    /// Page stores are addressed by the integer storeId within a document; RecGetPageStore returns
    /// the page handle kept under that id.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecCreatePageStore(int sid, IntPtr hDoc, int storeId, IntPtr hPage);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecDeletePageStore(int sid, IntPtr hDoc, int storeId);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecGetPageStore(int sid, IntPtr hDoc, int storeId, out IntPtr hPage);

    [DllImport(RECAPIPLUSDLL, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    public extern static RECERR RecFormatPageStore(int sid, IntPtr hPage);

    /// <summary>
    /// pnIndices is paired with nCount, and outtemplate receives text of up to nBuffLength as
    /// passed by RecSETDialog.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecSETDialogW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecSETDialogW(
        IntPtr hWnd,
        int sid,
        IntPtr hDoc,
        [In] int[] pnIndices,
        int nCount,
        string settemplate,
        StringBuilder outtemplate,
        int nBuffLength
    );

    /// <summary>
    /// Same index and count pairing as the dialog call, but with no output buffer.
    /// </summary>
    [DllImport(RECAPIPLUSDLL, EntryPoint = "RecExecuteSETW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    [SuppressUnmanagedCodeSecurity]
    private extern static RECERR _RecExecuteSETW(
        int sid,
        IntPtr hDoc,
        [In] int[] pnIndices,
        int nCount,
        string settemplate
    );
    #endregion

    #region public functions
    /// <summary>
    /// Runs the native init first and then resets RecAPI's progress monitors and check-word
    /// callbacks. Only when the native code is non-negative does it reinitialise the Settings
    /// handles. Any exception from that step is swallowed, so the native return code is always what
    /// the caller gets.
    /// </summary>
    public static RECERR RecInitPlus(string companyName, string productName)
        {
            RECERR rc = _RecInitPlus(companyName, productName);
            // Cleared whether or not the native init succeeded, so both collections are always
            // empty after this call.
            RecAPI.progressMonitors.Clear();
            RecAPI.checkWordCallBacks.Clear();
            if ((int)rc >= 0)
            {
                //append new Settings
                try
                {
                    // InitHandles runs before InitHandlesPlus; if it throws, InitHandlesPlus is
                    // skipped and the catch below hides the failure.
                    Settings.InitHandles();
                    Settings.InitHandlesPlus();
                }
#pragma warning disable CS0168 // The variable 'e' is declared but never used
                catch (Exception e)
#pragma warning restore CS0168 // The variable 'e' is declared but never used
                {
                }
            }
            return rc;
        }

        /// <summary>
        /// Mirrors RecInitPlus: native shutdown first, then the same two RecAPI collections are
        /// cleared, and the native code is returned.
        /// </summary>
        public static RECERR RecQuitPlus()
        {
            RECERR rc=_RecQuitPlus();
            RecAPI.progressMonitors.Clear();
            RecAPI.checkWordCallBacks.Clear();
            return rc;
        }

        public static RECERR RecGetPageStatistics(int sid, IntPtr hDoc, int iPage, out STATISTIC stat)
        {
            // Allocated before the call so that stat is non-null even when the native call fails.
            stat = new STATISTIC();
            return _RecGetPageStatistics(sid, hDoc, iPage, stat);
        }

        /// <summary>
        /// Chooses one of four native overloads by whether pImageFiles and callback are null. A
        /// null image list becomes a null pointer, and a null callback becomes a zero function
        /// pointer. A given callback is wrapped in a delegate and disposed by the using block once
        /// the native call returns or throws.
        /// </summary>
        public static RECERR RecProcessPagesEx(int sid, string pDocFile, string[] pImageFiles, ONETOUCH_CB callback)
        {
            // Every branch below overwrites this value, so API_ERROR_ERR is returned only if no
            // native call runs, which the branches never allow.
            RECERR rc = RECERR.API_ERROR_ERR;
            if (null == pImageFiles)
            {
                if(null== callback)
                    rc = _RecProcessPagesEx(sid, pDocFile, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                else
                {
                    using (callback)
                    {
                        // The delegate is kept reachable only for the length of this synchronous
                        // call, so the native side can't use it once it has returned.
                        ONETOUCH_CB.CallBackDelegate cb = new ONETOUCH_CB.CallBackDelegate(callback.OneTouchCallBack);
                        rc = _RecProcessPagesEx(sid, pDocFile, IntPtr.Zero, cb, IntPtr.Zero);
                    }
                }
            }
            else
            {
                // One extra slot for the terminating zero: with two files p[0] and p[1] hold
                // string pointers and p[2] stays IntPtr.Zero.
                IntPtr[] p = new IntPtr[pImageFiles.Length + 1];
                try
                {
                    // If an allocation throws partway, the finally block frees only the entries
                    // already set, because unset slots are still IntPtr.Zero; a null file name
                    // also yields IntPtr.Zero here.
                    for (int i = 0; i < pImageFiles.Length; i++)
                        p[i] = Marshal.StringToHGlobalUni(pImageFiles[i]);
                    p[pImageFiles.Length] = IntPtr.Zero;
                    if (null == callback)
                        rc = _RecProcessPagesEx(sid, pDocFile, p, IntPtr.Zero, IntPtr.Zero);
                    else
                    {
                        using (callback)
                        {
                            ONETOUCH_CB.CallBackDelegate cb = new ONETOUCH_CB.CallBackDelegate(callback.OneTouchCallBack);
                            rc = _RecProcessPagesEx(sid, pDocFile, p, cb, IntPtr.Zero);
                        }
                    }
                }
                finally
                {
                    // The bound is the file count, so the terminator slot is never passed to
                    // FreeHGlobal.
                    for (int i = 0; i < pImageFiles.Length; i++)
                        if (p[i] != IntPtr.Zero)
                            Marshal.FreeHGlobal(p[i]);
                }
            }
            return rc;
        }

        /// <summary>
        /// Walks the native error list and copies each node into a managed RPPERROR. The loop runs
        /// whatever rc is, so rppErrs is always a non-null array, empty when the head pointer is
        /// zero.
        /// </summary>
        public static RECERR RecGetRPPErrorList(out RPPERROR[] rppErrs)
        {
            IntPtr nextPErr = IntPtr.Zero;
            RECERR rc = _RecGetRPPErrorList(ref nextPErr);
            var ErrorList = new System.Collections.Generic.List<RPPERROR>();

            while (nextPErr != IntPtr.Zero)
            {
                var rppError = new _RPPERRORS();
                // This PtrToStructure overload fills an existing class instance, and next is read
                // from it before the node is stored, which moves the walk forward.
                Marshal.PtrToStructure(nextPErr, rppError);
                nextPErr = rppError.next;

                ErrorList.Add(new RPPERROR { rc = rppError.rc, obj = rppError.obj, page = rppError.page });
            }

            rppErrs = ErrorList.ToArray();
            return rc;
        }

        public static RECERR RecGetOutputFormat(int sid, StringBuilder formatName)
        {
            // The length passed is in bytes: a StringBuilder with a capacity of 64 gives 128.
            return _RecGetOutputFormat(sid, formatName, formatName.Capacity * 2);
        }

        public static RECERR RecGetOutputFormat(int sid, out string formatName)
        {
            // A buffer of 64 characters (256 / 4) is sized to match the 128-byte length (256 / 2)
            // passed on the next line.
            StringBuilder ofTemp = new StringBuilder(_FT_TEXTLEN / 4);
            var ret = _RecGetOutputFormat(sid, ofTemp, _FT_TEXTLEN / 2);
            formatName = ofTemp.ToString();
            return ret;
        }

        public static RECERR RecGetFirstOutputFormat(StringBuilder formatName)
        {
            return _RecGetFirstOutputFormat(formatName, formatName.Capacity * 2);
        }

        public static RECERR RecGetFirstOutputFormat(out string formatName)
        {
            StringBuilder ofTemp = new StringBuilder(_FT_TEXTLEN / 4);
            var ret= _RecGetFirstOutputFormat(ofTemp, _FT_TEXTLEN / 2);
            formatName = ofTemp.ToString();
            return ret;
        }

        public static RECERR RecGetNextOutputFormat(StringBuilder formatName)
        {
            return _RecGetNextOutputFormat(formatName, formatName.Capacity * 2);
        }

        public static RECERR RecGetNextOutputFormat(out string formatName)
        {
            StringBuilder ofTemp = new StringBuilder(_FT_TEXTLEN / 4);
            var ret = _RecGetNextOutputFormat(ofTemp, _FT_TEXTLEN / 2);
            formatName = ofTemp.ToString();
            return ret;
        }

        /// <summary>
        /// Uses the StringBuilder overloads, so each call passes 128 bytes for the shared
        /// 64-character buffer. APIP_NOMORE_WARN ends the loop normally and leads to REC_OK. Any
        /// other failure returns its code and leaves formatnames null. With three formats: first
        /// OK, next OK, next OK, then next NOMORE gives three names.
        /// </summary>
        public static RECERR RecGetAllOutputFormats(out string[] formatnames)
        {
            List<string> formats = new List<string>();
            StringBuilder ofTemp = new StringBuilder(_FT_TEXTLEN / 4);
            formatnames = null;
            // If there is no first format, the method returns at once and formatnames stays null
            // rather than becoming an empty array.
            RECERR rc = RecGetFirstOutputFormat(ofTemp);
            if (rc != RECERR.REC_OK)
                return rc;
            formats.Add(ofTemp.ToString());
            do
            {
                // The same buffer is reused; ToString copies its contents into a new string before
                // the next call overwrites it.
                rc = RecGetNextOutputFormat(ofTemp);
                if (rc == RECERR.REC_OK)
                    formats.Add(ofTemp.ToString());
            } while (rc == RECERR.REC_OK);

            if (rc != RECERR.APIP_NOMORE_WARN)
                return rc;

            formatnames = formats.ToArray();
            return RECERR.REC_OK;
        }

        public static RECERR RecGetOutputFormatInfo(string formatName, out OUTPUTCONVERTERINFO pInfo)
        {
            // Allocated first so the native call can fill it through [Out], and the caller gets an
            // object even on failure.
            pInfo = new OUTPUTCONVERTERINFO();
            return _RecGetOutputFormatInfo(formatName, pInfo);
        }

        /// <summary>
        /// Builds a null-terminated UTF-16 pointer array from wordlist, starts the native search,
        /// and frees every string in finally. A null wordlist throws at the array allocation before
        /// any native call. An empty one sends only the terminator.
        /// </summary>
        public static RECERR RecFindTextFirst(
            IntPtr hDoc, int page, int position, string[] wordlist, FindTextFlags flags,
            int wordEnvLen, out IntPtr hFt, out FoundText ft
            )
        {
            RECERR rc = RECERR.REC_OK;
            IntPtr[] p = new IntPtr[wordlist.Length + 1];
            try
            {
                for (int i = 0; i < wordlist.Length; i++)
                    p[i] = Marshal.StringToHGlobalUni(wordlist[i]);
                p[wordlist.Length] = IntPtr.Zero;
                // Created just before the call so the [Out] marshalling has an object to fill with
                // the first match.
                ft = new FoundText();
                rc = _RecFindTextFirst(hDoc, page, position, p, flags, wordEnvLen, out hFt, ft);
            }
            finally
            {
                for (int i = 0; i < wordlist.Length; i++)
                    if (p[i]!=IntPtr.Zero)
                        Marshal.FreeHGlobal(p[i]);
            }
            return rc;
        }

        /// <summary>
        /// Each call allocates a fresh FoundText, so results from earlier calls are not
        /// overwritten.
        /// </summary>
        public static RECERR RecFindTextNext(IntPtr hFt, out FoundText ft)
        {
            ft = new FoundText();
            return _RecFindTextNext(hFt, ft);
        }

        /// <summary>
        /// Uses the same allocate, call, and free-in-finally pattern as RecFindTextFirst, applied
        /// to the list of input form files.
        /// </summary>
        public static RECERR RecProcessFormPagesPDF(
            int sid,
            string sampleFormFile,
            string pageRange,
            string[] inputFormFiles,
            string outputDTXTFile
        )
        {
            RECERR rc = RECERR.REC_OK;
            IntPtr[] p = new IntPtr[inputFormFiles.Length + 1];
            try
            {
                for (int i = 0; i < inputFormFiles.Length; i++)
                    p[i] = Marshal.StringToHGlobalUni(inputFormFiles[i]);
                p[inputFormFiles.Length] = IntPtr.Zero;
                rc = _RecProcessFormPagesPDF(sid, sampleFormFile, pageRange, p, outputDTXTFile);
            }
            finally
            {
                for (int i = 0; i < inputFormFiles.Length; i++)
                    if (p[i] != IntPtr.Zero)
                        Marshal.FreeHGlobal(p[i]);
            }
            return rc;
        }

        /// <summary>
        /// Both pointer arrays are allocated before the try, each with its own terminator slot. The
        /// finally frees both arrays, so strings from the first list are released even if building
        /// the second one throws.
        /// </summary>
        public static RECERR RecProcessFormPagesTemplate(
            int sid,
            string[] inputFormTemplFiles,
            string[] inputFormFiles,
            string outputDTXTFile
        )
        {
            RECERR rc = RECERR.REC_OK;
            IntPtr[] p = new IntPtr[inputFormTemplFiles.Length + 1];
            IntPtr[] q = new IntPtr[inputFormFiles.Length + 1];
            try
            {
                for (int i = 0; i < inputFormTemplFiles.Length; i++)
                    p[i] = Marshal.StringToHGlobalUni(inputFormTemplFiles[i]);
                p[inputFormTemplFiles.Length] = IntPtr.Zero;
                for (int i = 0; i < inputFormFiles.Length; i++)
                    q[i] = Marshal.StringToHGlobalUni(inputFormFiles[i]);
                q[inputFormFiles.Length] = IntPtr.Zero;
                rc = _RecProcessFormPagesTemplate(sid, p, q, outputDTXTFile);
            }
            finally
            {
                for (int i = 0; i < inputFormTemplFiles.Length; i++)
                    if (p[i] != IntPtr.Zero)
                        Marshal.FreeHGlobal(p[i]);
                for (int i = 0; i < inputFormFiles.Length; i++)
                    if (q[i] != IntPtr.Zero)
                        Marshal.FreeHGlobal(q[i]);
            }
            return rc;
        }

        /// <summary>
        /// Uses a 1024-character buffer and passes its Capacity unchanged as nBuffLength. A null
        /// indices array is sent as a null pointer with a count of zero. outtemplate is whatever
        /// text the native call left in the buffer.
        /// </summary>
        public static RECERR RecSETDialog(
            IntPtr hWnd,
            int sid,
            IntPtr hDoc,
            int[] indices,
            string settemplate,
            out string outtemplate
            )
        {
            StringBuilder outTemplateBuffer = new StringBuilder(1024);

            var rc = _RecSETDialogW(hWnd, sid, hDoc, indices,
                indices == null ? 0 : indices.Length,
                settemplate, outTemplateBuffer, outTemplateBuffer.Capacity);

            outtemplate = outTemplateBuffer.ToString();
            return rc;
        }

        /// <summary>
        /// Passes indices straight through with its length as the count; a null array is sent as
        /// zero entries.
        /// </summary>
        public static RECERR RecExecuteSET(
            int sid,
            IntPtr hDoc,
            int[] indices,
            string settemplate
            )
        {
            return _RecExecuteSETW(sid, hDoc,
                indices, indices == null ? 0 : indices.Length,
                settemplate);
        }
        #endregion

        public static readonly int RECAPIPLUS_VERSION = 2230;
        /// <summary>
        /// Public copy of the 256 used internally. As static readonly rather than const, its value
        /// is read at run time and not built into calling assemblies.
        /// </summary>
        public static readonly int FT_TEXTLEN = 256;
        /// <summary>
        /// Exposed for callers; the wrappers here pass page and position arguments through
        /// unchanged and never read these fields.
        /// </summary>
        public static readonly int FT_FIRST = 0;
        public static readonly int FT_LAST = -1;
    }
}
