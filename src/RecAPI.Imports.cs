/*
 * Declares the managed entry points into the native "recapi" library as P/Invoke stubs on the
 * partial RecAPI class. Public stubs can be called by any user of the class, while the private
 * ones, whose names start with an underscore, can only be reached from inside RecAPI. All stubs
 * use the StdCall convention and return a native status, mostly as a RECERR and in three cases as
 * a plain int or a RETCODEINFO. Many native functions are bound several times under the same
 * EntryPoint. These overloads differ only in whether an argument is typed as ref, out or an array,
 * or as a bare IntPtr, so IntPtr.Zero can be passed where the native side is to receive a null
 * pointer. Nothing here enforces an order between calls; each stub forwards its arguments and
 * returns whatever the native function reports.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using OmniPageCSDK.ArgTypes;

namespace OmniPageCSDK.CAPI
{
    public sealed partial class RecAPI
    {
        /// <summary>
        /// Maximum length of a path, in characters, that the engine hands back.
        /// </summary>
        public static readonly int REC_MAX_PATH = 260;

        #region RecAPI_DLL_Functions
        /// <summary>
        /// The name carries no extension, so the runtime's native-library probing adds the
        /// platform's file extension when it resolves it. Being a const, it can be used inside the
        /// attributes, and every DllImport below binds to this one module, so changing it retargets
        /// all of them at once. The library is loaded on the first call rather than when the class
        /// loads, so a missing library surfaces as DllNotFoundException and a missing export as
        /// EntryPointNotFoundException at that first call.
        /// </summary>
        private const string RECAPIDLL = "recapi";

        /// <summary>
        /// Returns a plain int instead of a RECERR, so its result is read as a number rather than
        /// compared with the RECERR values that almost every other stub returns.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCreateSettingsCollection", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int kRecCreateSettingsCollection(int sid);

        /// <summary>
        /// Takes no settings id and returns its int directly. SuppressUnmanagedCodeSecurity,
        /// repeated on every stub, lets .NET Framework skip the per-call stack walk for the
        /// unmanaged-code permission; .NET Core and later ignore the attribute.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetVersion", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static int kRecGetVersion();

        /// <summary>
        /// StdCall, repeated on every stub, makes the callee pop its own arguments on 32-bit x86.
        /// On 64-bit Windows there is a single platform convention and this setting has no effect,
        /// so a mismatch with the export can only show up in 32-bit processes.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetDefaults", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetDefaults(int sid);

        /// <summary>
        /// An out bool is marshalled as a 4-byte Win32 BOOL by default, so the native side writes
        /// an int, and any non-zero value, for example 2, reads back as true.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetUDState", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetUDState(int sid, out bool state);

        /// <summary>
        /// Read counterpart of kRecSetMorFaxed. Both move the flag as a 4-byte BOOL, so a value
        /// read here can be handed straight back to the setter.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetMorFaxed", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetMorFaxed(int sid, out bool bMorFaxed);

        /// <summary>
        /// A managed true is sent as 1 and false as 0 in a 4-byte slot.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetMorFaxed", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetMorFaxed(int sid, bool bMorFaxed);

        /// <summary>
        /// Takes no settings id, so the answer can depend only on the IMF_FORMAT value, which
        /// travels as its underlying integer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecIsMultipageImgFileFormat", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecIsMultipageImgFileFormat(IMF_FORMAT format, out bool bMultipage);

        /// <summary>
        /// CharSet.Ansi converts pZoneOrTemplate to a null-terminated string in the system ANSI
        /// code page for the length of the call. Characters outside that code page are replaced by
        /// best-fit or '?' mappings, and a null string is passed as a null pointer. hPage is an
        /// opaque page handle of the same kind kRecLoadImgM returns through phPage.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecRecognize", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecRecognize(int sid, IntPtr hPage, string pZoneOrTemplate);

        /// <summary>
        /// The name is sent as ANSI, while the matching reader _kRecGetCodePage is declared
        /// Unicode, so a name read back arrives as UTF-16 text in a StringBuilder.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetCodePage", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetCodePage(int sid, string pCodePageName);

        /// <summary>
        /// Neither this call nor kRecGetNextSpellLanguage takes a cursor or a settings id, so the
        /// position in the sequence has to be held on the native side between calls, and two
        /// enumerations run at once would share it.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetFirstSpellLanguage", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetFirstSpellLanguage(out LANGUAGES pLang);

        /// <summary>
        /// pLang carries only a language value, so the returned RECERR is the only signal a loop
        /// over the sequence can use to stop.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetNextSpellLanguage", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetNextSpellLanguage(out LANGUAGES pLang);

        /// <summary>
        /// The count comes back as a UIntPtr, which is pointer-sized like a native size_t: 4 bytes
        /// in a 32-bit process and 8 in a 64-bit one. ToUInt64 reads it on either; ToUInt32 throws
        /// OverflowException on 64-bit if the value does not fit in 32 bits. nSectIndex is a uint
        /// here, while _kRecGetSection takes its section index as an int.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetItemCount", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetItemCount(int sid, uint nSectIndex, out UIntPtr pItemCount);

        /// <summary>
        /// The three enums are passed by value as their underlying integers, in the same order
        /// kRecGetImgFormat returns them, so the pair round-trips a format choice.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetImgFormat", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetImgFormat(int sid, IMG_LINEORDER LineOrder, IMG_PADDING Padding, IMG_RGBORDER RGBOrder);

        /// <summary>
        /// Fills all three out parameters; each out enum receives whatever integer the native side
        /// writes, even one the managed enum does not define.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgFormat", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetImgFormat(int sid, out IMG_LINEORDER LineOrder, out IMG_PADDING Padding, out IMG_RGBORDER RGBOrder);

        /// <summary>
        /// pBitmap is a raw pointer, so the pixel memory it points at must be native or pinned for
        /// the whole call. IMG_INFO is marked [In], so its contents are copied to native memory and
        /// no changes are copied back. The new page comes back through phPage as an opaque IntPtr.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecLoadImgM", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecLoadImgM(int sid, IntPtr pBitmap, [In] IMG_INFO pImg, out IntPtr phPage);

        /// <summary>
        /// pReserved is typed IntPtr with no other overload, so IntPtr.Zero can be passed to give
        /// the native side a null pointer. The handle written to the last parameter is opaque to
        /// managed code.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecStartWriteImgEx", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecStartWriteImgEx(int sid, [In] IMG_INFO img, START_CONV flags, IntPtr pReserved, out IntPtr handle);

        /// <summary>
        /// RECT goes by ref, so the native side receives the address of the caller's variable, and
        /// anything it writes there is visible afterwards. Unlike the image-area stubs further
        /// down, this one has no IntPtr overload, so a null rectangle cannot be passed.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecRemoveRedEye", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecRemoveRedEye(IntPtr page, ref RECT pRect);

        /// <summary>
        /// hWnd is passed through as a raw window handle, and pProduct is converted to an ANSI
        /// string.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecScannerWizard", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecScannerWizard(IntPtr hWnd, string pProduct);

        /// <summary>
        /// Both names are converted to ANSI, and bSilent travels as a 4-byte BOOL.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecScannerWizardByName", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecScannerWizardByName(IntPtr hWnd, string pScanner, string pProduct, bool bSilent);

        /// <summary>
        /// This public form always takes the failure flag as an out BOOL. The private
        /// _kRecSetScannerSelected binds the same export with an IntPtr in that slot, so
        /// IntPtr.Zero can be passed when the flag is not wanted.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScannerSelected", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScannerSelected(int sid, string pScanner, out bool bSelectFailed);

        /// <summary>
        /// Takes only the settings id and has no out data, so the RECERR it returns is its whole
        /// result.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCheckScannerInterface", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecCheckScannerInterface(int sid);

        /// <summary>
        /// Like kRecCheckScannerInterface, this reports only through its RECERR, which callers
        /// compare against RECERR values.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCheckScannerReady", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecCheckScannerReady(int sid);

        /// <summary>
        /// Has no out data; the RECERR is the only outcome the caller sees.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanDefaults", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanDefaults(int sid);

        /// <summary>
        /// Takes only the settings id, like kRecSetScanDefaults, and returns only a status.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanParamsBySettings", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanParamsBySettings(int sid);

        /// <summary>
        /// This is the first of several capability/get/set triples; the same pattern is used below
        /// for paper source, duplex, orientation, bits per sample and dropout. The Capa call and
        /// the getter each fill an out value of one enum type, and the setter takes that same type
        /// by value.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanStartModeCapa", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanStartModeCapa(int sid, out RSDST capa);

        /// <summary>
        /// Fills an RSDST, the same type kRecSetScanStartMode accepts, so a value read here can be
        /// passed back unchanged.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanStartMode", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanStartMode(int sid, out RSDST mode);

        /// <summary>
        /// The RSDST value travels as its underlying integer, so even a value that is not defined
        /// in the managed enum reaches the native side unchanged.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanStartMode", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanStartMode(int sid, RSDST mode);

        /// <summary>
        /// Same triple pattern, using RSDPS. RSDPS is also the paper-source argument of
        /// kRecIsScanPaperSizeSupported and of _kRecGetScannerSizesSupported.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanPaperSourceCapa", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanPaperSourceCapa(int sid, out RSDPS capa);

        /// <summary>
        /// Fills the same RSDPS type that kRecSetScanPaperSource takes.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanPaperSource", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanPaperSource(int sid, out RSDPS source);

        /// <summary>
        /// Sends the RSDPS by value as its underlying integer; there is no managed check that the
        /// value is defined.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanPaperSource", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanPaperSource(int sid, RSDPS source);

        /// <summary>
        /// Duplex triple, using RSDDX for the capability, the getter and the setter alike.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanDuplexCapa", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanDuplexCapa(int sid, out RSDDX capa);

        /// <summary>
        /// Fills an RSDDX that can be handed unchanged to kRecSetScanDuplex.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanDuplex", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanDuplex(int sid, out RSDDX duplex);

        /// <summary>
        /// Sends the RSDDX by value as its underlying integer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanDuplex", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanDuplex(int sid, RSDDX duplex);

        /// <summary>
        /// The capability comes back as an RSDRS, while kRecGetScanResolution and
        /// kRecSetScanResolution use a plain uint, so a value from one cannot be passed to the
        /// other without a cast.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanResolutionCapa", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanResolutionCapa(int sid, out RSDRS capa);

        /// <summary>
        /// Reads the resolution as an unsigned 32-bit integer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanResolution", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanResolution(int sid, out uint resolution);

        /// <summary>
        /// The uint type rules out negative values at compile time; no other range check happens
        /// before the call.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanResolution", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanResolution(int sid, uint resolution);

        /// <summary>
        /// SIZE is filled through out, so the native side writes straight into the caller's
        /// variable. Five size getters follow, one per source. Only the paper size has a setter:
        /// the private _kRecSetScanPaperSize, which takes its SIZE by ref.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScannerSize", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScannerSize(int sid, out SIZE size);

        /// <summary>
        /// Same out-SIZE shape as kRecGetScannerSize.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScannerFlatbedSize", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScannerFlatbedSize(int sid, out SIZE size);

        /// <summary>
        /// Same out-SIZE shape as kRecGetScannerSize.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScannerADFSize", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScannerADFSize(int sid, out SIZE size);

        /// <summary>
        /// Same out-SIZE shape as kRecGetScannerSize.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScannerTransparencySize", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScannerTransparencySize(int sid, out SIZE size);

        /// <summary>
        /// Its setter is the private _kRecSetScanPaperSize further down, which takes a SIZE by ref
        /// instead of by out.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanPaperSize", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanPaperSize(int sid, out SIZE size);

        /// <summary>
        /// The matching setter is the private _kRecSetScanArea, which takes the RECT by ref.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanArea(int sid, out RECT rect);

        /// <summary>
        /// Orientation triple, using RSDOR for the capability, the getter and the setter.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanOrientationCapa", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanOrientationCapa(int sid, out RSDOR capa);

        /// <summary>
        /// Fills an RSDOR that can be handed unchanged to kRecSetScanOrientation.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanOrientation", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanOrientation(int sid, out RSDOR orientation);

        /// <summary>
        /// Sends the RSDOR by value as its underlying integer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanOrientation", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanOrientation(int sid, RSDOR orientation);

        /// <summary>
        /// Unlike the other Capa calls, this one yields a 4-byte BOOL rather than an enum.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanAutoBrightnessCapa", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanAutoBrightnessCapa(int sid, out bool capa);

        /// <summary>
        /// Brightness is exposed in two forms. The MaxVal, DefVal and Val calls use a raw uint
        /// value, while kRecGetScanBrightness and kRecSetScanBrightness use a uint named percent.
        /// This file does not convert between the two.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanBrightnessMaxVal", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanBrightnessMaxVal(int sid, out uint value);

        /// <summary>
        /// Same uint out shape as kRecGetScanBrightnessMaxVal.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanBrightnessDefVal", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanBrightnessDefVal(int sid, out uint value);

        /// <summary>
        /// Reads the current raw value, the same form kRecSetScanBrightnessVal writes.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanBrightnessVal", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanBrightnessVal(int sid, out uint value);

        /// <summary>
        /// No managed check compares the value with kRecGetScanBrightnessMaxVal before the call.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanBrightnessVal", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanBrightnessVal(int sid, uint value);

        /// <summary>
        /// The percent form of the brightness reader; it is a separate export from
        /// kRecGetScanBrightnessVal.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanBrightness", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanBrightness(int sid, out uint percent);

        /// <summary>
        /// The percent is a uint with no managed range check, so any value up to uint.MaxValue
        /// reaches the native side.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanBrightness", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanBrightness(int sid, uint percent);

        /// <summary>
        /// Contrast mirrors brightness exactly: MaxVal, DefVal and Val use a raw uint, and
        /// kRecGetScanContrast and kRecSetScanContrast use a percent.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanContrastMaxVal", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanContrastMaxVal(int sid, out uint value);

        /// <summary>
        /// Same uint out shape as kRecGetScanContrastMaxVal.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanContrastDefVal", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanContrastDefVal(int sid, out uint value);

        /// <summary>
        /// Reads the raw value that kRecSetScanContrastVal writes.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanContrastVal", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanContrastVal(int sid, out uint value);

        /// <summary>
        /// No managed comparison with kRecGetScanContrastMaxVal happens before the call.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanContrastVal", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanContrastVal(int sid, uint value);

        /// <summary>
        /// The percent form of the contrast reader.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanContrast", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanContrast(int sid, out uint percent);

        /// <summary>
        /// The percent is a uint with no managed range check.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanContrast", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanContrast(int sid, uint percent);

        /// <summary>
        /// Bits-per-sample triple, using RSDII for the capability, the getter and the setter.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanBitsPerSampleCapa", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanBitsPerSampleCapa(int sid, out RSDII capa);

        /// <summary>
        /// Fills an RSDII that can be handed unchanged to kRecSetScanBitsPerSample.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanBitsPerSample", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanBitsPerSample(int sid, out RSDII bps);

        /// <summary>
        /// Sends the RSDII by value as its underlying integer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanBitsPerSample", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanBitsPerSample(int sid, RSDII bps);

        /// <summary>
        /// Dropout triple, using RSDLC throughout.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanDropoutCapa", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanDropoutCapa(int sid, out RSDLC capa);

        /// <summary>
        /// Fills an RSDLC that can be handed unchanged to kRecSetScanDropout.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanDropout", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanDropout(int sid, out RSDLC dropout);

        /// <summary>
        /// Sends the RSDLC by value as its underlying integer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanDropout", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanDropout(int sid, RSDLC dropout);

        /// <summary>
        /// This file declares only a capability reader for RSDAD, with no getter or setter of that
        /// type.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanAdjustCapa", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanAdjustCapa(int sid, out RSDAD capa);

        /// <summary>
        /// Read-only in this file: no setter taking an RSDAS is declared.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanADF", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanADF(int sid, out RSDAS adf);

        /// <summary>
        /// Read half of a BOOL pair with kRecSetScanErrorMode.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanErrorMode", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanErrorMode(int sid, out bool ignoreErrors);

        /// <summary>
        /// ignoreErrors travels as a 4-byte BOOL: 1 for true, 0 for false.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanErrorMode", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanErrorMode(int sid, bool ignoreErrors);

        /// <summary>
        /// Read half of a BOOL pair with kRecSetScanParamSource.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanParamSource", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanParamSource(int sid, out bool paramSource);

        /// <summary>
        /// Sends paramSource as a 4-byte BOOL.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanParamSource", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSetScanParamSource(int sid, bool paramSource);

        /// <summary>
        /// portrait travels as a 4-byte BOOL between the two enums, and the answer comes back
        /// through the out BOOL. A success RECERR and a false value of supported are therefore
        /// separate outcomes.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecIsScanPaperSizeSupported", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecIsScanPaperSizeSupported(int sid, RSDPP paper, bool portrait, RSDPS paperSource, out bool supported);

        /// <summary>
        /// Takes no settings id, so the SIZE can depend only on the RSDPP value passed.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanStandardPaperSize", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecGetScanStandardPaperSize(RSDPP paper, out SIZE size);

        /// <summary>
        /// symb_name is converted to ANSI, and root_of_query is a raw setting handle; the found
        /// handle and the flag come back through out parameters. The private _kRecSettingGetHandle
        /// binds the same export with an IntPtr in place of the flag, so IntPtr.Zero can be passed
        /// there.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetHandle", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetHandle(IntPtr root_of_query, string symb_name, out IntPtr ret_handle, out bool has_setting);

        /// <summary>
        /// Walks a parent's children one at a time: prev_child carries the handle from the previous
        /// call, so a loop drives the walk by feeding each result back in.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetNextChild", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetNextChild(IntPtr the_parent, IntPtr prev_child, out IntPtr the_child);

        /// <summary>
        /// Reports the STSTYPES of a setting handle; it takes no sid.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetType", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetType(IntPtr sett, out STSTYPES type);

        /// <summary>
        /// Takes only the handle and returns the answer as a 4-byte BOOL.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingHasSetting", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingHasSetting(IntPtr sett, out bool has_setting);

        /// <summary>
        /// which_flags is an STSFLAGS sent as its integer value; is_set reports back as a BOOL.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingIsFlagSet", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingIsFlagSet(IntPtr sett, STSFLAGS which_flags, out bool is_set);

        /// <summary>
        /// The count goes with the index argument of the three _kRecSettingGetEnumElement overloads
        /// further down.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetNumberOfEnumElements", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetNumberOfEnumElements(IntPtr sett, out int count);

        /// <summary>
        /// Gives the element count used with the ...ArrayAt stubs. It is also needed to copy the
        /// buffers that _kRecSettingGetIntArray and _kRecSettingGetDoubleArray return as bare
        /// pointers, because those calls report no length. For example, a size of 4 on a double
        /// array means Marshal.Copy must read 4 doubles, which is 32 bytes.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetSizeOfArray", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetSizeOfArray(IntPtr sett, out int size);

        /// <summary>
        /// The value getters and setters take a sid as well as the setting handle, while the
        /// ...Default getters take only the handle.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetInt", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetInt(int sid, IntPtr sett, out int value);

        /// <summary>
        /// Writes through the same (sid, handle) pair that kRecSettingGetInt reads.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingSetInt", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingSetInt(int sid, IntPtr sett, int value);

        /// <summary>
        /// Takes no sid, unlike kRecSettingGetInt.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetIntDefault", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetIntDefault(IntPtr sett, out int value);

        /// <summary>
        /// The double counterpart of kRecSettingGetInt; the value is a 64-bit floating-point number
        /// written through out.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetDouble", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetDouble(int sid, IntPtr sett, out double value);

        /// <summary>
        /// The double counterpart of kRecSettingSetInt.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingSetDouble", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingSetDouble(int sid, IntPtr sett, double value);

        /// <summary>
        /// Takes no sid, unlike kRecSettingGetDouble.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetDoubleDefault", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetDoubleDefault(IntPtr sett, out double value);

        /// <summary>
        /// The value is converted to ANSI, so characters outside the system code page are replaced;
        /// kRecSettingSetUString passes them through.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingSetString", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingSetString(int sid, IntPtr sett, string value);

        /// <summary>
        /// The string is passed as UTF-16 with no code-page conversion, so text that
        /// kRecSettingSetString would alter reaches the native side intact.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingSetUString", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingSetUString(int sid, IntPtr sett, string value);

        /// <summary>
        /// index is a signed int with no managed bounds check; the element count to compare it with
        /// comes from kRecSettingGetSizeOfArray.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetIntArrayAt", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetIntArrayAt(int sid, IntPtr sett, int index, out int value);

        /// <summary>
        /// Writes one element at index; like the getter, the index is not checked before the call.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingSetIntArrayAt", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingSetIntArrayAt(int sid, IntPtr sett, int index, int value);

        /// <summary>
        /// Takes no sid, unlike kRecSettingGetIntArrayAt.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetIntArrayDefaultAt", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetIntArrayDefaultAt(IntPtr sett, int index, out int value);

        /// <summary>
        /// The double counterpart of kRecSettingGetIntArrayAt.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetDoubleArrayAt", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetDoubleArrayAt(int sid, IntPtr sett, int index, out double value);

        /// <summary>
        /// The double counterpart of kRecSettingSetIntArrayAt.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingSetDoubleArrayAt", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingSetDoubleArrayAt(int sid, IntPtr sett, int index, double value);

        /// <summary>
        /// Takes no sid, unlike kRecSettingGetDoubleArrayAt.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetDoubleArrayDefaultAt", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetDoubleArrayDefaultAt(IntPtr sett, int index, out double value);

        /// <summary>
        /// Works on one element index of an array setting, for the given sid.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingSetArrayToDefaultAt", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingSetArrayToDefaultAt(int sid, IntPtr sett, int index);

        /// <summary>
        /// whole_subtree travels as a 4-byte BOOL.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingSetToDefault", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingSetToDefault(int sid, IntPtr sett, bool whole_subtree);

        /// <summary>
        /// One setting handle is used together with two sids, src_sid and dst_sid, and
        /// whole_subtree travels as a BOOL.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingCopyValues", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingCopyValues(IntPtr sett, int src_sid, int dst_sid, bool whole_subtree);

        /// <summary>
        /// new_name is converted to ANSI; the call returns no handle for the clone, only a status.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingClone", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingClone(IntPtr sett, string new_name);

        /// <summary>
        /// Hands back another setting handle through out; both handles are opaque IntPtrs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetCloneOrigin", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingGetCloneOrigin(IntPtr clone, out IntPtr origin);

        /// <summary>
        /// Takes only the handle and no sid.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingDelete", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingDelete(IntPtr sett);

        /// <summary>
        /// Takes only the handle and no sid, like kRecSettingDelete.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingDeleteSubtree", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingDeleteSubtree(IntPtr sett);

        /// <summary>
        /// The file name is converted to ANSI, so a path with characters outside the system code
        /// page may not reach the native side as written.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingLoad", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingLoad(int sid, string filename);

        /// <summary>
        /// save_all and append are two separate 4-byte BOOLs, and the file name is converted to
        /// ANSI just as in kRecSettingLoad.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingSave", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingSave(int sid, IntPtr sett, string filename, bool save_all, bool append);

        /// <summary>
        /// The new handle is the first parameter, an out, ahead of the root, the ANSI name, the
        /// flags and the double default.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingCreateDouble", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingCreateDouble(out IntPtr created_setting, IntPtr root_of_creation, string symb_name, STSFLAGS flags, double def_value);

        /// <summary>
        /// Both symb_name and def_value are converted to ANSI.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingCreateString", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingCreateString(out IntPtr created_setting, IntPtr root_of_creation, string symb_name, STSFLAGS flags, string def_value);

        /// <summary>
        /// The DllImport's CharSet.Ansi still governs symb_name, but MarshalAs(LPWStr) overrides it
        /// for def_value alone. So the name goes as ANSI and the default value as UTF-16 in the
        /// same call.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingCreateUString", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecSettingCreateUString(out IntPtr created_setting, IntPtr root_of_creation, string symb_name, STSFLAGS flags, [MarshalAs(UnmanagedType.LPWStr)] string def_value);

        /// <summary>
        /// The file name is converted to ANSI, and the project handle comes back as an opaque
        /// IntPtr.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecOpenDCProject", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecOpenDCProject(string pFileName, out IntPtr phDCProject);

        /// <summary>
        /// Takes the handle that kRecOpenDCProject wrote to phDCProject.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCloseDCProject", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecCloseDCProject(IntPtr hDCProject);

        /// <summary>
        /// Takes a bare IntPtr and returns only a status. The signature does not say which pointers
        /// returned by the other stubs it accepts.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecFree", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecFree(IntPtr p);

        /// <summary>
        /// Both names are converted to ANSI strings.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecInit", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecInit(string companyName, string productName);

        /// <summary>
        /// Takes no arguments and returns only a status.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecQuit", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecQuit();

        /// <summary>
        /// The private counterpart of the public kRecCreateSettingsCollection; it takes a sid and
        /// returns a RECERR rather than an int.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecDeleteSettingsCollection", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecDeleteSettingsCollection(int sid);

        /// <summary>
        /// Six private overloads bind kRecGetLastErrorExW. They differ only in which of the three
        /// arguments are out parameters and which are bare IntPtrs, so IntPtr.Zero can be passed
        /// for any piece that is not wanted. This one returns the extended code and the message
        /// pointer and takes ErrXml as a raw pointer. The strings come back as pointers that the
        /// marshaller does not convert.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetLastErrorExW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetLastErrorExW(out int ErrExt, out IntPtr ErrStr, IntPtr ErrXml);

        /// <summary>
        /// All three pieces come back: the extended code as an int, and the message and XML as raw
        /// pointers.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetLastErrorExW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetLastErrorExW(out int ErrExt, out IntPtr ErrStr, out IntPtr ErrXml);

        /// <summary>
        /// Only the message pointer comes back; the code and XML slots are raw pointers.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetLastErrorExW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetLastErrorExW(IntPtr ErrExt, out IntPtr ErrStr, IntPtr ErrXml);

        /// <summary>
        /// Only the extended code comes back; both string slots are raw pointers.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetLastErrorExW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetLastErrorExW(out int ErrExt, IntPtr ErrStr, IntPtr ErrXml);

        /// <summary>
        /// All three slots are raw pointers, so with IntPtr.Zero everywhere only the returned
        /// RECERR carries information.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetLastErrorExW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetLastErrorExW(IntPtr ErrExt, IntPtr ErrStr, IntPtr ErrXml);

        /// <summary>
        /// Only the XML pointer comes back.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetLastErrorExW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetLastErrorExW(IntPtr ErrExt, IntPtr ErrStr, out IntPtr ErrXml);

        /// <summary>
        /// The return type is RETCODEINFO, not RECERR. The symbol comes back as a raw pointer, and
        /// CharSet.Ansi has no effect on an out IntPtr, so reading it as ANSI text is up to the
        /// caller.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetErrorInfo", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RETCODEINFO _kRecGetErrorInfo(RECERR re, out IntPtr pErrSym);

        /// <summary>
        /// errUIText is marshalled as an in/out ANSI buffer the size of the builder's Capacity.
        /// pSize goes by ref, so the native side can read the buffer size and write a size back.
        /// The size passed must not be larger than the builder's Capacity; for a builder created
        /// with capacity 256, pass at most 256.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetErrorUIText", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetErrorUIText(RECERR errCode, int errLong, string errStr, StringBuilder errUIText, ref int pSize);

        /// <summary>
        /// The buffer size goes as a plain int by value, so no size comes back; the builder's
        /// Capacity must be at least that size.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetUILang", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetUILang(StringBuilder lang, int size);

        /// <summary>
        /// Same builder-plus-size shape as _kRecGetUILang, in ANSI.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetSerialNumber", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetSerialNumber(StringBuilder sn, int size);

        /// <summary>
        /// Sizing the builder with REC_MAX_PATH and passing the same value, 260, as size keeps the
        /// buffer and the size argument in step.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetTrainingFileName", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetTrainingFileName(int sid, StringBuilder fileName, int size);

        /// <summary>
        /// The setting name is sent as UTF-16, and the value comes back as a raw pointer that the
        /// marshaller does not turn into a string.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetStringSettingW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetStringSettingW(int sid, string setting, out IntPtr pValue);

        /// <summary>
        /// [Out] on a by-value IMG_INFO makes the marshaller copy the native contents back into the
        /// object passed in, so the caller supplies an existing IMG_INFO and reads it afterwards;
        /// color arrives as a raw uint.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetThumbnailImgInfo", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetThumbnailImgInfo(int sid, [Out] IMG_INFO pThumbnail, out uint color);

        /// <summary>
        /// CharSet.Ansi has no effect here because the name comes back as an out IntPtr, which the
        /// marshaller does not convert.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetBarTypeName", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetBarTypeName(BAR_TYPE Bartype, out IntPtr pBarname);

        /// <summary>
        /// [Out] copies the native contents back into the _BAR_INFO object passed in.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetBarInfo", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetBarInfo(BAR_TYPE BarType, [Out] _BAR_INFO pBarInfo);

        /// <summary>
        /// The array is passed as a pointer to its first element, and no element count goes with
        /// it, so its length has to match what the native side reads.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetBarTypes", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetBarTypes(int sid, BAR_ENA[] pBarEna);

        /// <summary>
        /// Three arrays of the same element type go in one call: the first is only sent, the second
        /// is only filled, and the third is only sent. None of them carries a length.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCheckBarTypes", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecCheckBarTypes(int sid, [In] BAR_ENA[] pBarEnaIn, [Out] BAR_ENA[] pBarEnaOut, [In] BAR_ENA[] pBarEnaPrev);

        /// <summary>
        /// [Out] copies the native contents back into the array, which must already be allocated at
        /// the required length.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetBarTypes", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetBarTypes(int sid, [Out] BAR_ENA[] pBarEna);

        /// <summary>
        /// Same [Out] array shape as _kRecGetBarTypes.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetAutoBarTypes", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetAutoBarTypes(int sid, [Out] BAR_ENA[] pBarEna);

        /// <summary>
        /// Takes a page handle and a zone index instead of a sid; BarBinary travels as a 4-byte
        /// BOOL.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetZoneBarTypes", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetZoneBarTypes(IntPtr hPage, int nZone, [In] BAR_ENA[] pBarEna, bool BarBinary);

        /// <summary>
        /// Takes both a sid and a page, fills the array, and returns two BOOL flags through out.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetZoneBarTypes", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetZoneBarTypes(int sid, IntPtr hPage, int nZone, [Out] BAR_ENA[] pBarEna, out bool BarBinary, out bool bZonelevel);

        /// <summary>
        /// Has exactly the signature of _kRecGetZoneBarTypes but binds a separate export.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRZoneBarTypes", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRZoneBarTypes(int sid, IntPtr hPage, int nZone, [Out] BAR_ENA[] pBarEna, out bool BarBinary, out bool bZonelevel);

        /// <summary>
        /// HNR_BOXDATA goes by ref, so the native side receives the address of the caller's value;
        /// bSpaceincl is a 4-byte BOOL.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetHnrParams", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetHnrParams(int sid, ref HNR_BOXDATA pCharbox, bool bSpaceincl);

        /// <summary>
        /// With CharSet.Unicode and the default ExactSpelling of false, the runtime on Windows
        /// first looks for an export named kRecGetCodePageW and falls back to kRecGetCodePage. The
        /// builder is an in/out UTF-16 buffer of its Capacity.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetCodePage", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetCodePage(int sid, StringBuilder pCodePageName, int size);

        /// <summary>
        /// The name is sent as UTF-16, the description is written into the builder up to size
        /// characters, and the type comes back through out.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetCodePageInfo", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetCodePageInfo(string pCodePageName, StringBuilder pDesc, int size, out OUTCODEPAGETYPE pCodePageType);

        /// <summary>
        /// The builder receives text into a UTF-16 buffer limited by size.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCheckCodePage", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecCheckCodePage(int sid, StringBuilder pMissingChrs, int size);

        /// <summary>
        /// No cursor is passed, so the position between this call and _kRecGetNextCodePage has to
        /// be held natively; the same builder can be reused for each step.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetFirstCodePage", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetFirstCodePage(StringBuilder pCodePageName, int size);

        /// <summary>
        /// Continues the sequence begun by _kRecGetFirstCodePage with the same builder-plus-size
        /// shape.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetNextCodePage", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetNextCodePage(StringBuilder pCodePageName, int size);

        /// <summary>
        /// Under CharSet.Unicode a char marshals as one 2-byte UTF-16 unit, so pUniCode receives a
        /// single code unit. The byte array goes as a pointer to its first element, and pBuffLen
        /// goes by ref as a pointer-sized value, so a length can go in and another come back.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecConvertCodePage2Unicode", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecConvertCodePage2Unicode(int sid, byte[] pChar, ref UIntPtr pBuffLen, out char pUniCode);

        /// <summary>
        /// UniCode goes as one UTF-16 unit; [Out] copies the bytes written into pExport back, and
        /// pBuffLen is in/out like in _kRecConvertCodePage2Unicode.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecConvertUnicode2CodePage", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecConvertUnicode2CodePage(int sid, char UniCode, [Out] byte[] pExport, ref UIntPtr pBuffLen);

        /// <summary>
        /// UTF-16 builder-plus-size shape.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetFilterPlus", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetFilterPlus(int sid, StringBuilder pFilterPlus, int size);

        /// <summary>
        /// [In] sends the array contents without copying anything back; no count is passed.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetLanguages", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetLanguages(int sid, [In] LANG_ENA[] pLanguages);

        /// <summary>
        /// [Out] fills an array the caller has already allocated; no count is passed.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetLanguages", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetLanguages(int sid, [Out] LANG_ENA[] pLanguages);

        /// <summary>
        /// Takes a page handle instead of a sid and fills the array the same way as
        /// _kRecGetLanguages.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetPageLanguages", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetPageLanguages(IntPtr hPage, [Out] LANG_ENA[] pLanguages);

        /// <summary>
        /// UTF-16 builder-plus-size shape.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetLanguagesPlus", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetLanguagesPlus(int sid, StringBuilder pOcrLplus, int size);

        /// <summary>
        /// [Out] copies the native contents back into the LANGUAGE_INFO object passed in.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetLanguageInfo", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetLanguageInfo(LANGUAGES lang, [Out] LANGUAGE_INFO pInfo);

        /// <summary>
        /// pLanguages is a bare IntPtr here, so IntPtr.Zero can be passed when no language array is
        /// wanted.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecFindLanguageEx", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecFindLanguageEx(LANGUAGE_CODE coding, string pLangName, out LANGUAGES pLanguage, IntPtr pLanguages);

        /// <summary>
        /// This form fills a LANG_ENA array as well as the single language found.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecFindLanguageEx", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecFindLanguageEx(LANGUAGE_CODE coding, string pLangName, out LANGUAGES pLanguage, [Out] LANG_ENA[] pLanguages);

        /// <summary>
        /// [In] sends the info object, and [Out] fills the caller's array.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecFindLanguages", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecFindLanguages([In] LANGUAGE_INFO pInfo, [Out] LANG_ENA[] pLanguages);

        /// <summary>
        /// The builder gets no size argument, so its Capacity alone bounds what the marshaller
        /// copies back, and it must be large enough for any description written.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetFirstVerticalDict", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetFirstVerticalDict(out LANGUAGES pLang, StringBuilder pDictDesc);

        /// <summary>
        /// Continues _kRecGetFirstVerticalDict with the same size-less builder.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetNextVerticalDict", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetNextVerticalDict(out LANGUAGES pLang, StringBuilder pDictDesc);

        /// <summary>
        /// nDescrs is the element count sent with the array. CharSet on the DllImport affects only
        /// string and StringBuilder parameters, so any strings inside VDICTDESC follow that type's
        /// own layout attributes.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetVerticalDictionaries", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetVerticalDictionaries(int sid, [In] VDICTDESC[] pDescrs, int nDescrs);

        /// <summary>
        /// nDescrs gives the capacity of the array, and pnDescrs returns how many entries were
        /// written. For example, an array of 8 with pnDescrs set to 3 means only the first 3
        /// entries hold data.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetVerticalDictionaries", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetVerticalDictionaries(int sid, [Out] VDICTDESC[] pDescrs, int nDescrs, out int pnDescrs);

        /// <summary>
        /// The default section is a bare IntPtr, so IntPtr.Zero passes a null pointer; the file
        /// name goes as ANSI.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetUserDictionary", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetUserDictionary(int sid, string pFilename, IntPtr pDefaultSection);

        /// <summary>
        /// Both the file name and the section come back in separate ANSI builders, each with its
        /// own size.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetUserDictionary", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetUserDictionary(int sid, StringBuilder pFilename, int fnSize, StringBuilder pSection, int sectSize);

        /// <summary>
        /// The section slot is a bare IntPtr here, so IntPtr.Zero can be passed when only the file
        /// name is wanted.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetUserDictionary", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetUserDictionary(int sid, StringBuilder pFilename, int fnSize, IntPtr pSection, int sectSize);

        /// <summary>
        /// No cursor is passed; the walk continues with _kRecGetNextSectionUD on the same sid.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetFirstSectionUD", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetFirstSectionUD(int sid, StringBuilder pSection, int size);

        /// <summary>
        /// Continues the walk begun by _kRecGetFirstSectionUD for the same sid.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetNextSectionUD", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetNextSectionUD(int sid, StringBuilder pSection, int size);

        /// <summary>
        /// A null string already marshals as a null pointer, so passing null here and passing
        /// IntPtr.Zero to the next overload give the native side the same argument.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetFirstItemUD", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetFirstItemUD(int sid, string pSection, StringBuilder pUDitem, int size, out uint pitemattrib);

        /// <summary>
        /// The IntPtr form of the section slot, so a raw pointer can be passed as well as
        /// IntPtr.Zero.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetFirstItemUD", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetFirstItemUD(int sid, IntPtr pSection, StringBuilder pUDitem, int size, out uint pitemattrib);

        /// <summary>
        /// Continues the walk begun by either _kRecGetFirstItemUD overload and returns the
        /// attribute as an unsigned integer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetNextItemUD", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetNextItemUD(int sid, StringBuilder pUDitem, int size, out uint pitemattrib);

        /// <summary>
        /// The section is a bare IntPtr, and the item goes as UTF-16 along with a uint attribute.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecAddItemUD", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecAddItemUD(int sid, IntPtr pSection, string pUDitem, uint itemattrib);

        /// <summary>
        /// Same argument shape as _kRecAddItemUD.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecDeleteItemUD", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecDeleteItemUD(int sid, IntPtr pSection, string pUDitem, uint itemattrib);

        /// <summary>
        /// Both the file name and the section go as ANSI strings.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecAddListUD", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecAddListUD(int sid, string filename, string section);

        /// <summary>
        /// Binds the same kRecAddListUD export, but with a bare IntPtr for the section, so a raw
        /// pointer or IntPtr.Zero can be passed.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecAddListUD", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecAddListUDKeep(int sid, string filename, IntPtr section);

        /// <summary>
        /// ANSI builder, while the neighbouring _kRecGetSectItem uses UTF-16, so the two return
        /// text in different encodings.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetSection", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetSection(int sid, int nSectIndex, StringBuilder pSectName, int size);

        /// <summary>
        /// UTF-16 builder; the flag comes back as a uint.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetSectItem", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetSectItem(int sid, uint nSectIndex, uint nItemIndex, StringBuilder pItem, int size, out uint pFlag);

        /// <summary>
        /// The section is sent as UTF-16, and the content comes back as a raw pointer with a
        /// separate uint attribute.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetSectionContentW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetSectionContentW(int sid, string section, out IntPtr pString, out uint pAttrib);

        /// <summary>
        /// The rectangle goes by ref, so the native side gets its address.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSaveImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSaveImgArea(int sid, IntPtr hIFile, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX img, ref RECT pRect, bool bAppend);

        /// <summary>
        /// The IntPtr form of the rectangle lets IntPtr.Zero pass a null pointer; a ref parameter
        /// cannot be null.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSaveImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSaveImgArea(int sid, IntPtr hIFile, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX img, IntPtr pRect, bool bAppend);

        /// <summary>
        /// Writes to a named file, given as ANSI, instead of a file handle.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSaveImgAreaF", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSaveImgAreaF(int sid, string pFilename, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX img, ref RECT pRect, bool bAppend);

        /// <summary>
        /// Named-file form with a nullable rectangle.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSaveImgAreaF", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSaveImgAreaF(int sid, string pFilename, IMF_FORMAT Imgfileformat, IntPtr hPage, IMAGEINDEX img, IntPtr pRect, bool bAppend);

        /// <summary>
        /// [Out] fills the IMG_INFO object passed in, and the format comes back through out.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgFilePageInfo", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetImgFilePageInfo(int sid, IntPtr hIFile, int nPage, [Out] IMG_INFO pImg, out IMF_FORMAT pFormat);

        /// <summary>
        /// Opens an image file for kRecSaveImgArea and kRecGetImgFilePageInfo. A file opened for
        /// reading must exist; one opened for writing may not exist yet.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecOpenImgFile", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecOpenImgFile(string pFilename, out IntPtr hIFile, bool bWrite);

        /// <summary>
        /// Closes an image file opened by kRecOpenImgFile.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCloseImgFile", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        public extern static RECERR kRecCloseImgFile(IntPtr hIFile);

        /// <summary>
        /// The extensions come back as a raw pointer that the marshaller does not convert.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgFileExtensions", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetImgFileExtensions(IMF_FORMAT format, out IntPtr lpExtensions);

        /// <summary>
        /// Takes only the page handle and returns a status.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecFreeImg", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecFreeImg(IntPtr hPage);

        /// <summary>
        /// [In, Out] sends the points and copies the transformed values back into the same array.
        /// nPoints should equal the number of points to transform; with nPoints 3, the array needs
        /// at least 3 elements.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformCoordinates", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformCoordinates(IntPtr hPage, IMAGEINDEX iiDst, IMAGEINDEX iiSrc, int nPoints, [In, Out] POINT[] pPoint);

        /// <summary>
        /// Four overloads bind kRecTransformImg, one for each combination of the source rectangle
        /// and destination size being passed by ref or as a bare IntPtr. BitsPerPixel is a 16-bit
        /// unsigned value.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformImg", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pSrcRect, ref SIZE pDstSize, ushort BitsPerPixel, out IntPtr phPageOut);

        /// <summary>
        /// The destination size is an IntPtr here, so IntPtr.Zero can be passed for it.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformImg", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pSrcRect, IntPtr pDstSize, ushort BitsPerPixel, out IntPtr phPageOut);

        /// <summary>
        /// The source rectangle is an IntPtr here.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformImg", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pSrcRect, ref SIZE pDstSize, ushort BitsPerPixel, out IntPtr phPageOut);

        /// <summary>
        /// Both the source rectangle and the destination size are bare IntPtrs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformImg", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pSrcRect, IntPtr pDstSize, ushort BitsPerPixel, out IntPtr phPageOut);

        /// <summary>
        /// The same four-way overload set as _kRecTransformImg, but with no bits-per-pixel
        /// argument.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformImgPalette", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pSrcRect, ref SIZE pDstSize, out IntPtr phPageOut);

        /// <summary>
        /// The destination size is an IntPtr here.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformImgPalette", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pSrcRect, IntPtr pDstSize, out IntPtr phPageOut);

        /// <summary>
        /// The source rectangle is an IntPtr here.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformImgPalette", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pSrcRect, ref SIZE pDstSize, out IntPtr phPageOut);

        /// <summary>
        /// Both are bare IntPtrs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformImgPalette", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pSrcRect, IntPtr pDstSize, out IntPtr phPageOut);

        /// <summary>
        /// [Out] copies the native contents back into the CUT_INFO object passed in.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecDetectBook", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecDetectBook(int sid, IntPtr hPage, [Out] CUT_INFO info);

        /// <summary>
        /// Four overloads cover a managed byte[] or a raw pointer for the pixels, crossed with a
        /// ref or IntPtr destination size. The byte[] is pinned for the call and passed as a
        /// pointer to its first element.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecPutImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecPutImgArea(int sid, [In] IMG_INFO pImg, byte[] pBitmap, IntPtr hPage, int xDst, int yDst, ref SIZE pDstSize);

        /// <summary>
        /// Managed pixel array with a nullable destination size.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecPutImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecPutImgArea(int sid, [In] IMG_INFO pImg, byte[] pBitmap, IntPtr hPage, int xDst, int yDst, IntPtr pDstSize);

        /// <summary>
        /// Raw pixel pointer, so the memory must stay valid for the whole call; the size goes by
        /// ref.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecPutImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecPutImgArea(int sid, [In] IMG_INFO pImg, IntPtr pBitmap, IntPtr hPage, int xDst, int yDst, ref SIZE pDstSize);

        /// <summary>
        /// Raw pixel pointer and nullable destination size.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecPutImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecPutImgArea(int sid, [In] IMG_INFO pImg, IntPtr pBitmap, IntPtr hPage, int xDst, int yDst, IntPtr pDstSize);

        /// <summary>
        /// Four overloads, ref or IntPtr for each of the source rectangle and destination size. The
        /// pixels come back as a raw pointer, and their layout is described by the IMG_INFO the
        /// call fills.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, ref RECT pSrcRect, ref SIZE pDstSize, [Out] IMG_INFO pImg, out IntPtr ppBitmap);

        /// <summary>
        /// The destination size is an IntPtr here.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, ref RECT pSrcRect, IntPtr pDstSize, [Out] IMG_INFO pImg, out IntPtr ppBitmap);

        /// <summary>
        /// The source rectangle is an IntPtr here.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, IntPtr pSrcRect, ref SIZE pDstSize, [Out] IMG_INFO pImg, out IntPtr ppBitmap);

        /// <summary>
        /// Both are bare IntPtrs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetImgArea(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, IntPtr pSrcRect, IntPtr pDstSize, [Out] IMG_INFO pImg, out IntPtr ppBitmap);

        /// <summary>
        /// Adds stretch mode, line order, RGB order, a strict BOOL and padding to the
        /// _kRecGetImgArea shape; the same four ref/IntPtr combinations follow.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgAreaEx", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetImgAreaEx(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, ref RECT pSrcRect, ref SIZE pDstSize, IMG_STRETCHMODE StretchMode, IMG_LINEORDER LineOrder, IMG_RGBORDER RGBOrder, bool strict, IMG_PADDING Padding, [Out] IMG_INFO Img, out IntPtr pBitmap);

        /// <summary>
        /// The destination size is an IntPtr here.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgAreaEx", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetImgAreaEx(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, ref RECT pSrcRect, IntPtr pDstSize, IMG_STRETCHMODE StretchMode, IMG_LINEORDER LineOrder, IMG_RGBORDER RGBOrder, bool strict, IMG_PADDING Padding, [Out] IMG_INFO Img, out IntPtr pBitmap);

        /// <summary>
        /// The source rectangle is an IntPtr here.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgAreaEx", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetImgAreaEx(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, IntPtr pSrcRect, ref SIZE pDstSize, IMG_STRETCHMODE StretchMode, IMG_LINEORDER LineOrder, IMG_RGBORDER RGBOrder, bool strict, IMG_PADDING Padding, [Out] IMG_INFO Img, out IntPtr pBitmap);

        /// <summary>
        /// Both are bare IntPtrs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgAreaEx", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetImgAreaEx(int sid, IntPtr hPageIn, IMAGEINDEX iiImg, IntPtr pSrcRect, IntPtr pDstSize, IMG_STRETCHMODE StretchMode, IMG_LINEORDER LineOrder, IMG_RGBORDER RGBOrder, bool strict, IMG_PADDING Padding, [Out] IMG_INFO Img, out IntPtr pBitmap);

        /// <summary>
        /// pBytes is a 16-bit unsigned value, so it can hold at most 65535.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecStartReadImg", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecStartReadImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pRect, IMG_ROTATE imgRotation, out ushort pBytes);

        /// <summary>
        /// Nullable rectangle form of _kRecStartReadImg.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecStartReadImg", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecStartReadImg(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pRect, IMG_ROTATE imgRotation, out ushort pBytes);

        /// <summary>
        /// The rotated pixels come back as a raw pointer described by the filled IMG_INFO.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecRotateImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecRotateImgArea(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pSrcRect, IMG_ROTATE Rotation, [Out] IMG_INFO pImg, out IntPtr ppBitmap);

        /// <summary>
        /// Nullable source rectangle form.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecRotateImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecRotateImgArea(int sid, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pSrcRect, IMG_ROTATE Rotation, [Out] IMG_INFO pImg, out IntPtr ppBitmap);

        /// <summary>
        /// The rectangle goes by ref; the next overload allows a null pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecInvertImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecInvertImgArea(int sid, IntPtr hPage, ref RECT pRect);

        /// <summary>
        /// IntPtr.Zero passes a null rectangle.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecInvertImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecInvertImgArea(int sid, IntPtr hPage, IntPtr pRect);

        /// <summary>
        /// Same ref/IntPtr pairing as _kRecInvertImgArea.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecClearImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecClearImgArea(int sid, IntPtr hPage, ref RECT pRect);

        /// <summary>
        /// IntPtr.Zero passes a null rectangle.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecClearImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecClearImgArea(int sid, IntPtr hPage, IntPtr pRect);

        /// <summary>
        /// pMatrix goes as a pointer to its first double with no length, so the array has to hold
        /// as many values as the native side reads.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformImgByMatrix", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformImgByMatrix(int sid, IntPtr hPage, ref SIZE newsize, double[] pMatrix);

        /// <summary>
        /// The new size is an IntPtr here, so IntPtr.Zero can be passed.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformImgByMatrix", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformImgByMatrix(int sid, IntPtr hPage, IntPtr newsize, double[] pMatrix);

        /// <summary>
        /// Two point arrays go with a single nPoints, so both should hold at least nPoints
        /// elements.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformImgByPoints", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformImgByPoints(int sid, IntPtr hPage, ref SIZE newsize, POINT[] pOriginal, POINT[] pTransformed, int nPoints);

        /// <summary>
        /// Nullable new-size form of _kRecTransformImgByPoints.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecTransformImgByPoints", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecTransformImgByPoints(int sid, IntPtr hPage, IntPtr newsize, POINT[] pOriginal, POINT[] pTransformed, int nPoints);

        /// <summary>
        /// The palette bytes go as a pointer to the first element, with no length.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetImgPalette", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetImgPalette(IntPtr hPage, byte[] pPal);

        /// <summary>
        /// [Out] fills the caller's byte array, which needs to be allocated beforehand.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgPalette", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetImgPalette(int sid, IntPtr hPage, IMAGEINDEX iiImg, [Out] byte[] pPal);

        /// <summary>
        /// ref/IntPtr pairing for the rectangle, as in the image-area stubs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecLineRemoval", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecLineRemoval(int sid, IntPtr hPage, ref RECT pRect);

        /// <summary>
        /// IntPtr.Zero passes a null rectangle.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecLineRemoval", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecLineRemoval(int sid, IntPtr hPage, IntPtr pRect);

        /// <summary>
        /// [Out] fills the IMG_INFO object passed in.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetImgInfo", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetImgInfo(int sid, IntPtr hPage, IMAGEINDEX iiImg, [Out] IMG_INFO pImg);

        /// <summary>
        /// nLine selects which line fills the RLINE object.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetLineInfo", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetLineInfo(IntPtr hPage, IMAGEINDEX iiImg, [Out] RLINE pLine, int nLine);

        /// <summary>
        /// nFrame selects which frame fills the CELL_INFO object.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetFrameInfo", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetFrameInfo(IntPtr hPage, IMAGEINDEX iiImg, [Out] CELL_INFO pFrame, int nFrame);

        /// <summary>
        /// pReserved is a bare IntPtr, so IntPtr.Zero can be passed.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecDetectFillingMethod", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecDetectFillingMethod(int sid, IntPtr hPage, IntPtr pReserved);

        /// <summary>
        /// The method and the int level go by value along with a ref rectangle.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecForceDespeckleImg", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecForceDespeckleImg(int sid, IntPtr hPage, ref RECT pRect, DESPECKLE_METHOD method, int level);

        /// <summary>
        /// Nullable rectangle form.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecForceDespeckleImg", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecForceDespeckleImg(int sid, IntPtr hPage, IntPtr pRect, DESPECKLE_METHOD method, int level);

        /// <summary>
        /// color is a raw uint and flags an enum value; the rectangle goes by ref.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecFillImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecFillImgArea(int sid, IntPtr hPage, ref RECT pRect, uint color, FILLAREA_FLAGS flags);

        /// <summary>
        /// Nullable rectangle form.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecFillImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecFillImgArea(int sid, IntPtr hPage, IntPtr pRect, uint color, FILLAREA_FLAGS flags);

        /// <summary>
        /// Four overloads cover ref or IntPtr for each of the destination and source rectangles.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCopyImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecCopyImgArea(int sid, IntPtr hPageDst, ref RECT rectDst, IntPtr hPageSrc, ref RECT rectSrc);

        /// <summary>
        /// The destination rectangle is an IntPtr here.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCopyImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecCopyImgArea(int sid, IntPtr hPageDst, IntPtr rectDst, IntPtr hPageSrc, ref RECT rectSrc);

        /// <summary>
        /// The source rectangle is an IntPtr here.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCopyImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecCopyImgArea(int sid, IntPtr hPageDst, ref RECT rectDst, IntPtr hPageSrc, IntPtr rectSrc);

        /// <summary>
        /// Both rectangles are bare IntPtrs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCopyImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecCopyImgArea(int sid, IntPtr hPageDst, IntPtr rectDst, IntPtr hPageSrc, IntPtr rectSrc);

        /// <summary>
        /// Same four-way rectangle overloads as _kRecCopyImgArea, plus a uint color.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecMergeImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecMergeImgArea(int sid, IntPtr hPageDst, ref RECT rectDst, IntPtr hPageSrc, ref RECT rectSrc, uint color);

        /// <summary>
        /// The destination rectangle is an IntPtr here.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecMergeImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecMergeImgArea(int sid, IntPtr hPageDst, IntPtr rectDst, IntPtr hPageSrc, ref RECT rectSrc, uint color);

        /// <summary>
        /// The source rectangle is an IntPtr here.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecMergeImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecMergeImgArea(int sid, IntPtr hPageDst, ref RECT rectDst, IntPtr hPageSrc, IntPtr rectSrc, uint color);

        /// <summary>
        /// Both rectangles are bare IntPtrs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecMergeImgArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecMergeImgArea(int sid, IntPtr hPageDst, IntPtr rectDst, IntPtr hPageSrc, IntPtr rectSrc, uint color);

        /// <summary>
        /// lpHoles and pnCount go by ref, so values go in and may come back changed. The regions of
        /// interest are a raw pointer with a count, and the diameters are unsigned bounds.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecRemovePunchHoles", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecRemovePunchHoles(int sid, IntPtr hPage, IntPtr pROIs, int nROIs, ref IntPtr lpHoles, ref int pnCount, PHOLE_FLAGS flags, uint minDiameter, uint maxDiameter);

        /// <summary>
        /// Same call with a managed RECT array marked [In]; nROIs should match its length.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecRemovePunchHoles", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecRemovePunchHoles(int sid, IntPtr hPage, [In] RECT[] pROIs, int nROIs, ref IntPtr lpHoles, ref int pnCount, PHOLE_FLAGS flags, uint minDiameter, uint maxDiameter);

        /// <summary>
        /// forWrite travels as a BOOL; the bitmap pointer comes back with its layout described by
        /// the filled IMG_INFO.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecLockBitmap", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecLockBitmap(IntPtr page, IMAGEINDEX iiImg, bool forWrite, [Out] IMG_INFO Img, out IntPtr pBitmap);

        /// <summary>
        /// Has the same signature as _kRecGetZoneInfo but binds a separate export. nZone picks
        /// which zone fills the _ZONE object.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRZoneInfo", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRZoneInfo(IntPtr hPage, IMAGEINDEX iiImage, [Out] _ZONE pZone, int nZone);

        /// <summary>
        /// [Out] copies the native zone data back into the _ZONE object passed in.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetZoneInfo", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetZoneInfo(IntPtr hPage, IMAGEINDEX iiImg, [Out] _ZONE pZone, int nZone);

        /// <summary>
        /// [In] sends the zone data without copying anything back.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecInsertZone", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecInsertZone(IntPtr hPage, IMAGEINDEX iiImg, [In] _ZONE pZone, int nZone);

        /// <summary>
        /// Same [In] shape as _kRecInsertZone.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecUpdateZone", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecUpdateZone(IntPtr hPage, IMAGEINDEX iiImg, [In] _ZONE pZone, int nZone);

        /// <summary>
        /// Separate export with the same signature as _kRecUpdateZone.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecUpdateOCRZone", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecUpdateOCRZone(IntPtr hPage, IMAGEINDEX iiImg, [In] _ZONE pZone, int nZone);

        /// <summary>
        /// The rectangle goes by ref, with no IntPtr overload.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecAddZoneRect", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecAddZoneRect(IntPtr hPage, IMAGEINDEX iiImg, ref RECT pRect, int nZone);

        /// <summary>
        /// Same shape as _kRecAddZoneRect.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSubZoneRect", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSubZoneRect(IntPtr hPage, IMAGEINDEX iiImg, ref RECT pRect, int nZone);

        /// <summary>
        /// nRects should match the length of the RECT array sent.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetZoneLayout", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetZoneLayout(IntPtr hPage, IMAGEINDEX iiImg, [In] RECT[] pRects, int nRects, int nZone);

        /// <summary>
        /// The rectangles come back as a raw pointer plus a count. For pnRects 2, read 2 RECTs from
        /// ppRects, each Marshal.SizeOf(typeof(RECT)) bytes apart.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRZoneLayout", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRZoneLayout(IntPtr hPage, IMAGEINDEX iiImg, out IntPtr ppRects, out int pnRects, int nZone);

        /// <summary>
        /// Same pointer-plus-count result as _kRecGetOCRZoneLayout.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetZoneLayout", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetZoneLayout(IntPtr hPage, IMAGEINDEX iiImg, out IntPtr ppRects, out int pnRects, int nZone);

        /// <summary>
        /// The user rectangle goes by ref, and the mode by value.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecLocateHandwriting", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecLocateHandwriting(int sid, IntPtr hPage, LOCATEHANDWRITINGMODE mode, ref RECT UserRect);

        /// <summary>
        /// The new page handle comes back through out, before the mode and rectangle arguments.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCreateHandwritingPage", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecCreateHandwritingPage(int sid, IntPtr hPage, out IntPtr phPage, CREATEHANDWRINGPAGEMODE mode, ref RECT UserRect);

        /// <summary>
        /// Raw pointer plus a point count; the points are read in the same way as the rectangles
        /// from _kRecGetZoneLayout.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetZoneNodeArray", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetZoneNodeArray(IntPtr hPage, IMAGEINDEX iiImg, out IntPtr ppPoints, out int pnPoints, int nZone);

        /// <summary>
        /// Separate export with the same shape as _kRecGetZoneNodeArray.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRZoneNodeArray", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRZoneNodeArray(IntPtr hPage, IMAGEINDEX iiImg, out IntPtr ppPoints, out int pnPoints, int nZone);

        /// <summary>
        /// The name comes back as a raw pointer; CharSet.Unicode does not convert an out IntPtr.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetZoneFormFieldName", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetZoneFormFieldName(IntPtr hPage, int nZone, out IntPtr ppFormFieldName);

        /// <summary>
        /// Same raw-pointer result.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetZoneNameW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetZoneNameW(IntPtr hPage, int nZone, out IntPtr ppName);

        /// <summary>
        /// Same raw-pointer result.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRZoneFormFieldName", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRZoneFormFieldName(IntPtr hPage, int nZone, out IntPtr ppFormFieldName);

        /// <summary>
        /// Same raw-pointer result.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRZoneNameW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRZoneNameW(IntPtr hPage, int nZone, out IntPtr ppName);

        /// <summary>
        /// Takes a sid, a page and a ref rectangle for the zone.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecUpdateAnchorZone", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecUpdateAnchorZone(int sid, IntPtr hPage, IMAGEINDEX iiImg, ref RECT pRect, int nZone);

        /// <summary>
        /// The text comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetAnchorText", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetAnchorText(IntPtr hPage, int nZone, out IntPtr pText);

        /// <summary>
        /// The expression comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetAnchorRegExp", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetAnchorRegExp(IntPtr hPage, int nZone, out IntPtr pRegExp);

        /// <summary>
        /// The drift comes back as a SIZE through out.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetAnchorDrift", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetAnchorDrift(IntPtr hPage, IMAGEINDEX iiImg, int nZone, out SIZE drift);

        /// <summary>
        /// The int array goes with no length, so it has to be as long as the native side reads.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetZoneRefAnchors", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetZoneRefAnchors(IntPtr hPage, int nZone, REF_ANCHOR_MODE mode, [In] int[] refAnchors);

        /// <summary>
        /// [Out] fills the caller's pre-allocated int array, and the mode comes back through out.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetZoneRefAnchors", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetZoneRefAnchors(IntPtr hPage, int nZone, out REF_ANCHOR_MODE mode, [Out] int[] refAnchors);

        /// <summary>
        /// The key goes as UTF-16, and the value comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetTemplateAttributeW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetTemplateAttributeW(IntPtr hPage, string key, out IntPtr pValue);

        /// <summary>
        /// prevkey carries the key from the previous step, so a loop walks the attributes by
        /// feeding each returned key back in.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetNextTemplateAttributeW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetNextTemplateAttributeW(IntPtr hPage, string prevkey, out IntPtr pKey, out IntPtr pValue);

        /// <summary>
        /// Zone-level form of _kRecGetTemplateAttributeW.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetZoneAttributeW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetZoneAttributeW(IntPtr hPage, int nZone, string key, out IntPtr pValue);

        /// <summary>
        /// Separate export with the same shape.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRZoneAttributeW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRZoneAttributeW(IntPtr hPage, int nZone, string key, out IntPtr pValue);

        /// <summary>
        /// Walks a zone's attributes by feeding each returned key back in as prevkey.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetNextZoneAttributeW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetNextZoneAttributeW(IntPtr hPage, int nZone, string prevkey, out IntPtr pKey, out IntPtr pValue);

        /// <summary>
        /// Separate export with the same shape.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetNextOCRZoneAttributeW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetNextOCRZoneAttributeW(IntPtr hPage, int nZone, string prevkey, out IntPtr pKey, out IntPtr pValue);

        /// <summary>
        /// The text comes back as a raw pointer with a separate int length.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRZoneText", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRZoneText(int sid, IntPtr hPage, int nZone, out IntPtr pBuffer, out int length);

        /// <summary>
        /// The state is sent by value as its underlying integer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetUserZoneFTEState", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetUserZoneFTEState(IntPtr hPage, int nZone, FTE_ZONE_STATE state);

        /// <summary>
        /// Three overloads differ in which outputs are wanted. This one returns the state, the
        /// count and the rule-name pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRZoneFormRecognitionState", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRZoneFormRecognitionState(IntPtr hPage, int xZone, out FORMRECOGNITIONSTATE pInfo, out int pNumModChar, out IntPtr ppDataRuleName);

        /// <summary>
        /// The rule-name slot is a bare IntPtr, so IntPtr.Zero can be passed for it.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRZoneFormRecognitionState", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRZoneFormRecognitionState(IntPtr hPage, int xZone, out FORMRECOGNITIONSTATE pInfo, out int pNumModChar, IntPtr ppDataRuleName);

        /// <summary>
        /// Both the count and the rule-name slots are bare IntPtrs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRZoneFormRecognitionState", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRZoneFormRecognitionState(IntPtr hPage, int xZone, out FORMRECOGNITIONSTATE pInfo, IntPtr pNumModChar, IntPtr ppDataRuleName);

        /// <summary>
        /// The library path goes as UTF-16. The templates come back as a raw pointer to an array
        /// together with a count, and bLoadSTS is a BOOL.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecLoadFormTemplateLibraryW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecLoadFormTemplateLibraryW(int sid, string pTmplLib, bool bLoadSTS, out IntPtr ppFormTmplArray, out int pnFormTmpl);

        /// <summary>
        /// [In, Out] sends the handle array and copies any native changes back; nFormTmpl should
        /// match the number of handles passed.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecFreeFormTemplateArray", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecFreeFormTemplateArray([In, Out] IntPtr[] hFormTmplArray, int nFormTmpl, bool bFlag);

        /// <summary>
        /// The name and path come back as raw pointers, and the page number as an int.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetFormTemplateInfoW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetFormTemplateInfoW(IntPtr hFormTmpl, out IntPtr pFullName, out IntPtr pFormPath, out int FormPage);

        /// <summary>
        /// The name comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetFormTemplateNameW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetFormTemplateNameW(IntPtr hPage, out IntPtr ppName);

        /// <summary>
        /// The template handles go as an array with their count and a UTF-16 path. The collection,
        /// best match, confidence and number of matches all come back through out.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecFindFormTemplateW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecFindFormTemplateW(int sid, IntPtr hPage, [In] IntPtr[] hFormTmplArray, int nFormTmpl, string FormPath, int FirstPage, int LastPage, out IntPtr hFormTmplCollection, out IntPtr BestMatchingId, out int Confidence, out int nMatching);

        /// <summary>
        /// The info comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetFindFormTemplateInfoW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetFindFormTemplateInfoW(IntPtr hFormTmplCollection, out IntPtr pInfo);

        /// <summary>
        /// Three overloads trim the outputs. This one returns all four: name, path, page and page
        /// count.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetMatchingInfoW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetMatchingInfoW(IntPtr MatchId, out IntPtr pFullName, out IntPtr pFormPath, out int FormPage, out int PageCount);

        /// <summary>
        /// The page-count slot is a bare IntPtr here.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetMatchingInfoW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetMatchingInfoW(IntPtr MatchId, out IntPtr pFullName, out IntPtr pFormPath, out int FormPage, IntPtr PageCount);

        /// <summary>
        /// Only the name comes back; the other three slots are bare IntPtrs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetMatchingInfoW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetMatchingInfoW(IntPtr MatchId, out IntPtr pFullName, IntPtr pFormPath, IntPtr FormPage, IntPtr PageCount);

        /// <summary>
        /// The cells go as a raw pointer with a count, so the memory must stay valid for the call.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetCombCells", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetCombCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, IntPtr pCells, int nCells);

        /// <summary>
        /// The cells come back as a raw pointer plus a count.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetCombCells", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetCombCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, out IntPtr ppCells, out int pnCells);

        /// <summary>
        /// [Out] fills the CELL_INFO object for the cell at CellIndex.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetCellInfo", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetCellInfo(IntPtr hPage, IMAGEINDEX iiImg, int xZone, int CellIndex, [Out] CELL_INFO pCellInfo);

        /// <summary>
        /// Separate export with the same shape.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRCellInfo", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRCellInfo(IntPtr hPage, IMAGEINDEX iiImg, int xZone, int CellIndex, [Out] CELL_INFO pCellInfo);

        /// <summary>
        /// POINT goes by value, and the rectangle by ref. The line width and color are ints, and
        /// the style is an enum value.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSplitCells", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSplitCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, bool bVertical, ref RECT pRect, POINT Position, int LineWidth, RLSTYLE LineStyle, int lineColor);

        /// <summary>
        /// The rectangle goes by ref.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecMergeCells", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecMergeCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, ref RECT pRect);

        /// <summary>
        /// The name comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetCellName", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetCellName(IntPtr hPage, int xZone, int cellIndex, out IntPtr pName);

        /// <summary>
        /// Separate export with the same shape.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRCellName", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRCellName(IntPtr hPage, int xZone, int cellIndex, out IntPtr pName);

        /// <summary>
        /// The text comes back as a raw pointer with an int size.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetOCRTableCellText", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetOCRTableCellText(int sid, IntPtr hPage, int nZone, int nCell, out IntPtr pText, out int textSize);

        /// <summary>
        /// nCells should match the length of the array sent.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetCells", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetCells(IntPtr hPage, IMAGEINDEX iiImg, int xZone, [In] CELL_INFO_Internal[] pCells, int nCells);

        /// <summary>
        /// The splitters come back as a raw pointer plus a count.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetHSplitters", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetHSplitters(IntPtr hPage, IMAGEINDEX iiImg, int xZone, out IntPtr ppSplitters, out int pnSplitters);

        /// <summary>
        /// Same shape as _kRecGetHSplitters.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetVSplitters", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetVSplitters(IntPtr hPage, IMAGEINDEX iiImg, int xZone, out IntPtr ppSplitters, out int pnSplitters);

        /// <summary>
        /// The letters come back as a raw pointer plus a count.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetLetters", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetLetters(IntPtr hPage, IMAGEINDEX iiImage, out IntPtr ppLetter, out int pnLetters);

        /// <summary>
        /// LETTERSTRENGTH comes first, and the letters go as a raw pointer with a count.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetLetters", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetLetters(LETTERSTRENGTH towhere, IntPtr hPage, IMAGEINDEX iiImg, IntPtr pLetter, int nLetters);

        /// <summary>
        /// The colours come back as a raw pointer plus a count.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetLetterPalette", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetLetterPalette(IntPtr hPage, out IntPtr ppColours, out int pnColours);

        /// <summary>
        /// The pages go as an array of handles with nPages, and the file name as ANSI.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecConvert2DTXT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecConvert2DTXT(int sid, [In] IntPtr[] ahPage, int nPages, string pFilename);

        /// <summary>
        /// Adds an IMAGEINDEX to the _kRecConvert2DTXT shape.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecConvert2DTXTEx", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecConvert2DTXTEx(int sid, [In] IntPtr[] ahPage, int nPages, IMAGEINDEX iiImg, string pFilename);

        /// <summary>
        /// The choices come back as a raw pointer with a character count.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetChoiceStr", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetChoiceStr(IntPtr hPage, out IntPtr ppChoices, out int pnChars);

        /// <summary>
        /// Same shape as _kRecGetChoiceStr.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetSuggestionStr", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetSuggestionStr(IntPtr hPage, out IntPtr ppSuggestions, out int pnChars);

        /// <summary>
        /// Declared CharSet.Ansi unlike its neighbours, but the text still comes back as an
        /// unconverted raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetFontFaceStr", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetFontFaceStr(IntPtr hPage, out IntPtr ppFontFaces, out int pnChars);

        /// <summary>
        /// The count is a pointer-sized UIntPtr, like the one returned by kRecGetItemCount.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetModulesInfo", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetModulesInfo(out IntPtr ppModules, out UIntPtr pnModules);

        /// <summary>
        /// _IOSTREAM_CB is passed by value.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetIOStreamCB", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetIOStreamCB(_IOSTREAM_CB api);

        /// <summary>
        /// The runtime turns the delegate into a function pointer and keeps it alive only for the
        /// duration of this call. If native code calls it later, the caller must keep the delegate
        /// referenced.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetCBProgMon", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetCBProgMon(int sid, PROGMON_CB.CallBackDelegate callback, IntPtr context);

        /// <summary>
        /// The callback slot is a bare IntPtr here, so IntPtr.Zero or a raw function pointer can be
        /// passed.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetCBProgMon", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetCBProgMon(int sid, IntPtr callback, IntPtr context);

        /// <summary>
        /// [Out] fills the STATISTIC object passed in.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetStatistics", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetStatistics(int sid, [Out] STATISTIC pStat);

        /// <summary>
        /// Four overloads cross a managed array of image-file pointers or a bare IntPtr with a
        /// delegate or a bare IntPtr callback. The document and template names go as UTF-16. The
        /// same delegate lifetime rule as _kRecSetCBProgMon applies.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecProcessPages", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecProcessPages(int sid, string pDocFile, [In] IntPtr[] pImageFiles, ONETOUCH_CB.CallBackDelegate callback, IntPtr context, string pTemplate);

        /// <summary>
        /// Array of pointers, with a raw callback pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecProcessPages", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecProcessPages(int sid, string pDocFile, [In] IntPtr[] pImageFiles, IntPtr callback, IntPtr context, string pTemplate);

        /// <summary>
        /// Bare image-list pointer, with a delegate.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecProcessPages", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecProcessPages(int sid, string pDocFile, IntPtr pImageFiles, ONETOUCH_CB.CallBackDelegate callback, IntPtr context, string pTemplate);

        /// <summary>
        /// Both the image list and the callback are bare IntPtrs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecProcessPages", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecProcessPages(int sid, string pDocFile, IntPtr pImageFiles, IntPtr callback, IntPtr context, string pTemplate);

        /// <summary>
        /// Same four-way overload set as _kRecProcessPages.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecProcessPagesEx", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecProcessPagesEx(int sid, string pDocFile, [In] IntPtr[] pImageFiles, ONETOUCH_CB.CallBackDelegate callback, IntPtr context, string pTemplate);

        /// <summary>
        /// Array of pointers, with a raw callback pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecProcessPagesEx", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecProcessPagesEx(int sid, string pDocFile, [In] IntPtr[] pImageFiles, IntPtr callback, IntPtr context, string pTemplate);

        /// <summary>
        /// Bare image-list pointer, with a delegate.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecProcessPagesEx", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecProcessPagesEx(int sid, string pDocFile, IntPtr pImageFiles, ONETOUCH_CB.CallBackDelegate callback, IntPtr context, string pTemplate);

        /// <summary>
        /// Both the image list and the callback are bare IntPtrs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecProcessPagesEx", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecProcessPagesEx(int sid, string pDocFile, IntPtr pImageFiles, IntPtr callback, IntPtr context, string pTemplate);

        /// <summary>
        /// rppErrs goes by ref, so a pointer value can go in and come back changed.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetRPPErrorList", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetRPPErrorList(ref IntPtr rppErrs);

        /// <summary>
        /// fromPage and the page-handle array with nPages go together; the file name is ANSI.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecMakePagesSearchable", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecMakePagesSearchable(int sid, string pFilename, int fromPage, [In] IntPtr[] ahPage, int nPages, IMAGEINDEX iiImg);

        /// <summary>
        /// Returns the best class, a uint confidence, an info pointer with a count, and a BOOL.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecClassifyPage", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecClassifyPage(int sid, IntPtr hDCProject, IntPtr hPage, out IntPtr bestClass, out uint confidence, out IntPtr ppClassifyInfo, out int pnClassifyInfo, out bool isClassified);

        /// <summary>
        /// Classifies by ANSI file name and page number instead of a page handle.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecClassifyDocument", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecClassifyDocument(int sid, IntPtr hDCProject, string pFileName, int nPage, out IntPtr phDCBestClass, out uint confidence, out IntPtr ppClassifyInfo, out int pnClassifyInfo, out bool isConfident);

        /// <summary>
        /// Takes the text itself as an ANSI string.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecClassifyText", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecClassifyText(int sid, IntPtr hDCProject, string pText, out IntPtr phDCBestClass, out uint confidence, out IntPtr ppClassifyInfo, out int pnClassifyInfo, out bool isConfident);

        /// <summary>
        /// The phase is a plain int, and the result comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCTextProcessorResultW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCTextProcessorResultW(IntPtr hDCProject, string pFileName, int nPage, int phase, out IntPtr pResult);

        /// <summary>
        /// The name comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCClassName", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCClassName(IntPtr hDCClass, out IntPtr ppName);

        /// <summary>
        /// The folder comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCClassFolder", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCClassFolder(IntPtr hDCClass, out IntPtr ppFolder);

        /// <summary>
        /// The key goes as UTF-16, and the value comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCClassAttribute", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCClassAttribute(IntPtr hDCClass, string pKey, out IntPtr ppValue);

        /// <summary>
        /// A loop walks the class attributes by feeding each returned key back in as pPrevKey.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetNextDCClassAttribute", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetNextDCClassAttribute(IntPtr hDCClass, string pPrevKey, out IntPtr ppKey, out IntPtr ppValue);

        /// <summary>
        /// The path comes back as a raw pointer, with the page number as an int.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCDocumentOriginalPath", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCDocumentOriginalPath(IntPtr hDCDocument, out IntPtr ppPath, out int nPage);

        /// <summary>
        /// Same key/value shape as _kRecGetDCClassAttribute.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCDocumentAttribute", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCDocumentAttribute(IntPtr hDCDocument, string pKey, out IntPtr ppValue);

        /// <summary>
        /// A loop walks the document attributes by feeding each key back in.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetNextDCDocumentAttribute", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetNextDCDocumentAttribute(IntPtr hDCDocument, string pPrevKey, out IntPtr ppKey, out IntPtr ppValue);

        /// <summary>
        /// The text comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCDocumentWarningsW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCDocumentWarningsW(IntPtr hDCDocument, out IntPtr pText);

        /// <summary>
        /// Same raw-pointer result.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCClassWarningsW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCClassWarningsW(IntPtr hDCClass, out IntPtr pText);

        /// <summary>
        /// Same raw-pointer result.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCProjectWarningsW", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCProjectWarningsW(IntPtr hDCProject, out IntPtr pText);

        /// <summary>
        /// The log file name comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCLogFileName", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCLogFileName(IntPtr hDCProject, string pFileName, int nPage, out IntPtr pLogFileName);

        /// <summary>
        /// Takes a LANGUAGES value and returns an XML pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCMetaWords", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCMetaWords(IntPtr hDCProject, LANGUAGES lang, out IntPtr pMetaWordsXml);

        /// <summary>
        /// Same shape as _kRecGetDCMetaWords.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCStopWords", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCStopWords(IntPtr hDCProject, LANGUAGES lang, out IntPtr pStopWords);

        /// <summary>
        /// Takes a class handle instead of a project handle.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetDCClassNGrams", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetDCClassNGrams(IntPtr hDCClass, LANGUAGES lang, out IntPtr pNGramsXml);

        /// <summary>
        /// The info comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecCheckDCProject", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecCheckDCProject(int sid, IntPtr hDCProject, out IntPtr pInfo);

        /// <summary>
        /// The entry point name has no kRec prefix. The result is written into an ANSI builder
        /// bounded by size.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "ClassifyPageT", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _ClassifyPageT(string pLibraryPath, string FileName, StringBuilder pMatch, int size);

        /// <summary>
        /// Returns a count and a raw pointer. _kRecDeleteScannerNames takes the same IntPtr type.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetAllScanners", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetAllScanners(out int pnScanners, out IntPtr ppScanners);

        /// <summary>
        /// Same shape as _kRecGetAllScanners, with a sid.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanners", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetScanners(int sid, out int pnScanners, out IntPtr ppScanners);

        /// <summary>
        /// Takes the raw pointer type returned by the two scanner-list stubs.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecDeleteScannerNames", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecDeleteScannerNames(IntPtr pScanners);

        /// <summary>
        /// Passes a window handle, an ANSI ini name, its SCAN_INI location and an ANSI id string.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecScanInit", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecScanInit(IntPtr hWnd, string pScanIni, SCAN_INI iniLoc, string pISIScustID);

        /// <summary>
        /// Binds the same export as the public kRecSetScannerSelected, with the flag slot as a bare
        /// IntPtr.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScannerSelected", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetScannerSelected(int sid, string pScanner, IntPtr pbFailed);

        /// <summary>
        /// The name comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScannerSelected", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetScannerSelected(int sid, out IntPtr pScanner);

        /// <summary>
        /// Same raw-pointer result.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScanner", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetScanner(int sid, out IntPtr pScanner);

        /// <summary>
        /// ANSI builder bounded by size.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScannerManufacturer", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetScannerManufacturer(int sid, StringBuilder pManufacturer, int size);

        /// <summary>
        /// ANSI builder bounded by size.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScannerModel", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetScannerModel(int sid, StringBuilder pModel, int size);

        /// <summary>
        /// ANSI builder bounded by size.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScannerVersion", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetScannerVersion(int sid, StringBuilder pVersion, int size);

        /// <summary>
        /// size goes by ref as a pointer-sized value. Both [Out] arrays should be allocated to at
        /// least that many elements.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecGetScannerSizesSupported", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecGetScannerSizesSupported(int sid, ref UIntPtr size, [Out] RSDPP[] PaperSizes, [Out] RSDPO[] Orientations, RSDPS PaperSource);

        /// <summary>
        /// The SIZE goes by ref, unlike kRecGetScanPaperSize, which fills it through out.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanPaperSize", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetScanPaperSize(int sid, ref SIZE pPaperSize);

        /// <summary>
        /// The RECT goes by ref and pairs with kRecGetScanArea.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSetScanArea", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSetScanArea(int sid, ref RECT pRect);

        /// <summary>
        /// The same delegate lifetime rule as _kRecSetCBProgMon applies; the file name is ANSI.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecScanPages", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecScanPages(int sid, string pImgFile, IMF_FORMAT ImgFileFormat, ONETOUCH_CB.CallBackDelegate callback, IntPtr context);

        /// <summary>
        /// Binds the same export as the public kRecSettingGetHandle, with the has_setting slot as a
        /// bare IntPtr.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetHandle", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetHandle(IntPtr root_of_query, string symb_name, out IntPtr ret_handle, IntPtr has_setting);

        /// <summary>
        /// The name comes back as a raw pointer.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetName", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetName(IntPtr node, out IntPtr pName);

        /// <summary>
        /// The enum elements go as an [In] array with no count, together with the type, the flags
        /// and an int default.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingCreateInt", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingCreateInt(out IntPtr created_setting, STSTYPES type, IntPtr root_of_creation, string symb_name, STSFLAGS flags, int def_value, [In] _SEnumTypeElement[] enum_elements);

        /// <summary>
        /// size gives the element count. The def_values array should hold that many ints.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingCreateIntArray", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingCreateIntArray(out IntPtr created_setting, STSTYPES type, IntPtr root_of_creation, string symb_name, int size, STSFLAGS flags, [In] int[] def_values, [In] _SEnumTypeElement[] enum_elements);

        /// <summary>
        /// size gives the element count of the double default array.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingCreateDoubleArray", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingCreateDoubleArray(out IntPtr created_setting, IntPtr root_of_creation, string symb_name, int size, STSFLAGS flags, [In] double[] def_value);

        /// <summary>
        /// Under CharSet.Ansi the value pointer holds narrow text, while _kRecSettingGetUString
        /// returns UTF-16; neither is converted by the marshaller.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetString", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetString(int sid, IntPtr sett, out IntPtr value);

        /// <summary>
        /// The UTF-16 counterpart of _kRecSettingGetString.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetUString", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetUString(int sid, IntPtr sett, out IntPtr value);

        /// <summary>
        /// Default-value form; takes no sid.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetStringDefault", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetStringDefault(IntPtr sett, out IntPtr value);

        /// <summary>
        /// Default-value form; takes no sid.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetUStringDefault", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetUStringDefault(IntPtr sett, out IntPtr value);

        /// <summary>
        /// Returns only a pointer, with no length. For 5 elements, read 5 ints, or 20 bytes, using
        /// the count from kRecSettingGetSizeOfArray.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetIntArray", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetIntArray(int sid, IntPtr sett, out IntPtr value);

        /// <summary>
        /// Same as _kRecSettingGetIntArray, but with 8 bytes per double.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetDoubleArray", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetDoubleArray(int sid, IntPtr sett, out IntPtr value);

        /// <summary>
        /// Default-value form; takes no sid.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetIntArrayDefault", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetIntArrayDefault(IntPtr sett, out IntPtr value);

        /// <summary>
        /// Default-value form; takes no sid.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetDoubleArrayDefault", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetDoubleArrayDefault(IntPtr sett, out IntPtr value);

        /// <summary>
        /// length goes by ref as a uint alongside an ANSI builder, so a size goes in and one can
        /// come back.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetSymbolic", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetSymbolic(int sid, IntPtr sett, StringBuilder value, ref uint length);

        /// <summary>
        /// Three overloads bind kRecSettingGetEnumElement. This one returns both the string pointer
        /// and the int value.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetEnumElement", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetEnumElement(IntPtr sett, int index, out IntPtr str_value, out int int_value);

        /// <summary>
        /// The string slot is a bare IntPtr here, so only the int value is wanted.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetEnumElement", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetEnumElement_IntValue(IntPtr sett, int index, IntPtr str_value, out int int_value);

        /// <summary>
        /// The int slot is a bare IntPtr here, so only the string pointer is wanted.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingGetEnumElement", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingGetEnumElement_StrValue(IntPtr sett, int index, out IntPtr str_value, IntPtr int_value);

        /// <summary>
        /// No count goes with the array, so it should hold as many elements as
        /// kRecSettingGetSizeOfArray reports.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingSetIntArray", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingSetIntArray(int sid, IntPtr sett, [In] int[] new_value);

        /// <summary>
        /// Same rule as _kRecSettingSetIntArray, for doubles.
        /// </summary>
        [DllImport(RECAPIDLL, EntryPoint = "kRecSettingSetDoubleArray", CallingConvention = CallingConvention.StdCall)]
        [SuppressUnmanagedCodeSecurity]
        private extern static RECERR _kRecSettingSetDoubleArray(int sid, IntPtr sett, [In] double[] new_value);
        #endregion
    }
}
