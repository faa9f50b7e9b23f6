using System;
using System.Runtime.InteropServices;

namespace OmniPageCSDK.ArgTypes
{
    #region Return codes

    /// <summary>
    /// Return code of every engine call. 0 is success, warnings are positive and errors are
    /// negative. Bits 8 to 15 hold the MODULEID of the module that raised the code, which
    /// RecAPI.ERR_GET_MODULEID reads; an error also carries RecAPI.ERR_SEV_ERROR and
    /// RecAPI.ERR_FAC_ITF, so it is 0x80040000 | (module &lt;&lt; 8) | number.
    /// </summary>
    public enum RECERR : int
    {
        /// <summary>
        /// Success.
        /// </summary>
        OK = 0,
        /// <summary>
        /// Success, the same value as OK.
        /// </summary>
        REC_OK = OK,
        /// <summary>
        /// Success, the same value as OK.
        /// </summary>
        DONE_OK = OK,

        /// <summary>
        /// Warning: the code page list has no more entries.
        /// </summary>
        CHR_NOMORE_WARN = 0x0401,
        /// <summary>
        /// Warning: a spell language, vertical dictionary or user dictionary list has no more
        /// entries.
        /// </summary>
        SPL_NOMORE_WARN = 0x0501,
        /// <summary>
        /// Warning: the output format list has no more entries.
        /// </summary>
        APIP_NOMORE_WARN = 0x0801,
        /// <summary>
        /// Warning: a template or zone attribute list has no more entries.
        /// </summary>
        API_NOMORE_WARN = 0x0101,

        /// <summary>
        /// A parameter is not valid.
        /// </summary>
        API_PARAMETER_ERR = unchecked((int)0x80040101),
        /// <summary>
        /// The call failed for a reason no other code names.
        /// </summary>
        API_ERROR_ERR = unchecked((int)0x80040102),
        /// <summary>
        /// Not enough memory.
        /// </summary>
        API_MEMORY_ERR = unchecked((int)0x80040103),
        /// <summary>
        /// No item exists at the given index, such as a page, zone, letter or list entry.
        /// </summary>
        API_INDEX_ERR = unchecked((int)0x80040104),
        /// <summary>
        /// The image has a bits-per-pixel value the call cannot handle.
        /// </summary>
        IMG_BITSPERPIXEL_ERR = unchecked((int)0x80040201),
        /// <summary>
        /// An image file cannot be opened, read or written.
        /// </summary>
        IMF_FILE_ERR = unchecked((int)0x80040301),
        /// <summary>
        /// An image file is not in a format the call can read or write.
        /// </summary>
        IMF_FORMAT_ERR = unchecked((int)0x80040302),
        /// <summary>
        /// A settings parameter is not valid; also returned when a string buffer is too small.
        /// </summary>
        STSMN_PARAMETER_ERR = unchecked((int)0x80040601),
        /// <summary>
        /// No setting has the given name.
        /// </summary>
        STSMN_NOSETTING_ERR = unchecked((int)0x80040602),
        /// <summary>
        /// No scanner interface is present.
        /// </summary>
        RSD_NOCARD = unchecked((int)0x80040701),
        /// <summary>
        /// The scanner is not ready.
        /// </summary>
        RSD_NOTREADY = unchecked((int)0x80040702),
    }

    /// <summary>
    /// Module that raised a return code, bits 8 to 15 of a RECERR.
    /// </summary>
    public enum MODULEID : int
    {
        /// <summary>
        /// No module; the success code.
        /// </summary>
        MID_NONE = 0,
        /// <summary>
        /// The API layer: parameters, memory, general failures.
        /// </summary>
        MID_API = 1,
        /// <summary>
        /// Image handling.
        /// </summary>
        MID_IMG = 2,
        /// <summary>
        /// Image files.
        /// </summary>
        MID_IMF = 3,
        /// <summary>
        /// Character sets and code pages.
        /// </summary>
        MID_CHR = 4,
        /// <summary>
        /// Spell languages and dictionaries.
        /// </summary>
        MID_SPL = 5,
        /// <summary>
        /// The settings manager.
        /// </summary>
        MID_STSMN = 6,
        /// <summary>
        /// Scanner access.
        /// </summary>
        MID_RSD = 7,
        /// <summary>
        /// The plus API: documents and output.
        /// </summary>
        MID_APIP = 8,
    }

    /// <summary>
    /// Kind of return code, as kRecGetErrorInfo reports it.
    /// </summary>
    public enum RETCODEINFO : int
    {
        /// <summary>
        /// The code is success.
        /// </summary>
        RCI_OK = 0,
        /// <summary>
        /// The code is a warning (positive).
        /// </summary>
        RCI_WARNING = 1,
        /// <summary>
        /// The code is an error (negative).
        /// </summary>
        RCI_ERROR = 2,
    }

    #endregion

    #region Images

    /// <summary>
    /// Which image of a page a call works on.
    /// </summary>
    public enum IMAGEINDEX : int
    {
        /// <summary>
        /// The image as it was loaded.
        /// </summary>
        II_ORIGINAL = 0,
        /// <summary>
        /// The image after the changes made to it so far.
        /// </summary>
        II_CURRENT = 1,
        /// <summary>
        /// The black-and-white image made from the current one.
        /// </summary>
        II_BW = 2,
    }

    /// <summary>
    /// Rotation or mirroring of an image.
    /// </summary>
    public enum IMG_ROTATE : int
    {
        /// <summary>
        /// Left as it is.
        /// </summary>
        ROT_NO = 0,
        /// <summary>
        /// Turned 90 degrees clockwise.
        /// </summary>
        ROT_RIGHT = 1,
        /// <summary>
        /// Turned 180 degrees.
        /// </summary>
        ROT_DOWN = 2,
        /// <summary>
        /// Turned 90 degrees counter-clockwise (270 clockwise).
        /// </summary>
        ROT_LEFT = 3,
        /// <summary>
        /// Mirrored left to right.
        /// </summary>
        ROT_MIRROR = 4,
        /// <summary>
        /// Mirrored top to bottom.
        /// </summary>
        ROT_FLIP = 5,
    }

    /// <summary>
    /// How pixels are combined when an image is resized.
    /// </summary>
    public enum IMG_STRETCHMODE : int
    {
        /// <summary>
        /// Nearest pixel: rows and columns are repeated or dropped.
        /// </summary>
        STRETCH_DELETE = 0,
        /// <summary>
        /// The source pixels that fall on one target pixel are ANDed.
        /// </summary>
        STRETCH_AND = 1,
        /// <summary>
        /// The source pixels that fall on one target pixel are ORed.
        /// </summary>
        STRETCH_OR = 2,
        /// <summary>
        /// The source pixels that fall on one target pixel are averaged.
        /// </summary>
        STRETCH_AVG = 3,
    }

    /// <summary>
    /// Order of the rows in an image buffer.
    /// </summary>
    public enum IMG_LINEORDER : int
    {
        /// <summary>
        /// The first row is the top of the image.
        /// </summary>
        TOP_DOWN = 0,
        /// <summary>
        /// The first row is the bottom of the image.
        /// </summary>
        BOTTOM_UP = 1,
    }

    /// <summary>
    /// Boundary each row of an image buffer is padded to.
    /// </summary>
    public enum IMG_PADDING : int
    {
        /// <summary>
        /// Rows end on a byte boundary.
        /// </summary>
        PAD_BYTEBOUNDARY = 0,
        /// <summary>
        /// Rows are padded to a multiple of 2 bytes.
        /// </summary>
        PAD_WORDBOUNDARY = 1,
        /// <summary>
        /// Rows are padded to a multiple of 4 bytes.
        /// </summary>
        PAD_DWORDBOUNDARY = 2,
    }

    /// <summary>
    /// Byte order of the colour channels of a pixel.
    /// </summary>
    public enum IMG_RGBORDER : int
    {
        /// <summary>
        /// Red, green, blue; at 32 bits per pixel the fourth byte is unused.
        /// </summary>
        COLOR_RGB = 0,
        /// <summary>
        /// Blue, green, red; at 32 bits per pixel the fourth byte is unused.
        /// </summary>
        COLOR_BGR = 1,
        /// <summary>
        /// Blue, green, red, alpha.
        /// </summary>
        COLOR_BGRA = 2,
    }

    /// <summary>
    /// Image file format.
    /// </summary>
    public enum IMF_FORMAT : int
    {
        /// <summary>
        /// Uncompressed BMP, one page a file.
        /// </summary>
        BMP_UNCOMPRESSED = 1,
        /// <summary>
        /// Uncompressed TIFF, one or more pages a file.
        /// </summary>
        TIFF_UNCOMPRESSED = 2,
    }

    /// <summary>
    /// Flags of kRecFillImgArea.
    /// </summary>
    public enum FILLAREA_FLAGS : int
    {
        /// <summary>
        /// No flag: the area is filled with the colour as given.
        /// </summary>
        FILLAREA_NONE = 0,
    }

    /// <summary>
    /// Punch hole handling: detect the holes, remove them, or both.
    /// </summary>
    [Flags]
    public enum PHOLE_FLAGS : int
    {
        /// <summary>
        /// The holes are found and reported.
        /// </summary>
        PHOLE_DETECT = 1,
        /// <summary>
        /// The holes are removed from the image.
        /// </summary>
        PHOLE_REMOVE = 2,
    }

    /// <summary>
    /// Despeckle method of kRecForceDespeckleImg.
    /// </summary>
    public enum DESPECKLE_METHOD : int
    {
    }

    /// <summary>
    /// Conversion flags of kRecStartWriteImgEx.
    /// </summary>
    public enum START_CONV : int
    {
    }

    /// <summary>
    /// Line style of kRecSplitCells.
    /// </summary>
    public enum RLSTYLE : int
    {
    }

    #endregion

    #region Image settings

    /// <summary>
    /// Binarization mode (ConversionMode and BinarizationMode settings).
    /// </summary>
    public enum IMG_CONVERSION : int
    {
    }

    /// <summary>
    /// Decomposition method (DecompositionMode setting).
    /// </summary>
    public enum IMG_DECOMP : int
    {
    }

    /// <summary>
    /// Deskew mode (DeskewMode setting).
    /// </summary>
    public enum IMG_DESKEW : int
    {
    }

    /// <summary>
    /// Inversion mode (InversionMode setting).
    /// </summary>
    public enum IMG_INVERT : int
    {
    }

    /// <summary>
    /// Resolution enhancement mode (ResolutionEnhancementMode setting).
    /// </summary>
    public enum IMG_RESENH : int
    {
    }

    /// <summary>
    /// Page description (PageDescription setting).
    /// </summary>
    public enum PAGEDESCRIPTION : int
    {
    }

    /// <summary>
    /// JPEG coding flags (JPGCodingFlags setting).
    /// </summary>
    public enum JPG_CODING_FLAGS : int
    {
    }

    /// <summary>
    /// Image quality of PDF output (DTxtPDFBWImageQuality and DTxtPDFColorImageQuality
    /// settings).
    /// </summary>
    public enum IMF_IMAGEQUALITY : int
    {
    }

    /// <summary>
    /// MRC level of PDF output (DTxtMRCLevel setting).
    /// </summary>
    public enum IMF_MRCLEVEL : int
    {
    }

    /// <summary>
    /// PDF compatibility (PDFCompatibility setting).
    /// </summary>
    public enum IMF_PDFCOMPATIBILITY : int
    {
    }

    /// <summary>
    /// PDF encryption (PDFEncryption setting).
    /// </summary>
    public enum IMF_PDFENCRYPTION : int
    {
    }

    /// <summary>
    /// PDF processing mode (PDFProcessingMode setting).
    /// </summary>
    public enum PDF_PROC_MODE : int
    {
    }

    /// <summary>
    /// PDF recognition mode (PDFRecognitionMode setting).
    /// </summary>
    public enum PDF_REC_MODE : int
    {
    }

    #endregion

    #region Recognition

    /// <summary>
    /// Bit field of a letter. Bits 5 to 9 hold its RECOGNITIONMODULE, bits 10 to 14 its
    /// FILLINGMETHOD and bits 24 to 29 its BAR_TYPE (see RecAPI.RH_OCRENGINE, RH_OCRTYPE and
    /// RH_BARTYPE); the other bits are flags.
    /// </summary>
    [Flags]
    public enum LETTERINFO : uint
    {
        /// <summary>
        /// No flag and all fields 0.
        /// </summary>
        LI_NONE = 0,
        /// <summary>
        /// The letter starts a word.
        /// </summary>
        LI_WORDSTART = 0x00000001,
        /// <summary>
        /// The letter ends a line.
        /// </summary>
        LI_LINEEND = 0x00000002,
        /// <summary>
        /// Mask of the RECOGNITIONMODULE field, bits 5 to 9.
        /// </summary>
        LI_ENGINE_MASK = 0x000003E0,
        /// <summary>
        /// Mask of the FILLINGMETHOD field, bits 10 to 14.
        /// </summary>
        LI_FILLING_MASK = 0x00007C00,
        /// <summary>
        /// Mask of the BAR_TYPE field, bits 24 to 29.
        /// </summary>
        LI_BARTYPE_MASK = 0x3F000000,
    }

    /// <summary>
    /// Recognition module of a zone or letter. Values stay below 32 to fit LETTERINFO.
    /// </summary>
    public enum RECOGNITIONMODULE : int
    {
        /// <summary>
        /// The module is chosen for the zone.
        /// </summary>
        RM_AUTO = 0,
    }

    /// <summary>
    /// Filling method (kind of text) of a zone or letter. Values stay below 32 to fit
    /// LETTERINFO.
    /// </summary>
    public enum FILLINGMETHOD : int
    {
        /// <summary>
        /// The DefaultFillingMethod setting applies.
        /// </summary>
        FM_DEFAULT = 0,
        /// <summary>
        /// Machine print.
        /// </summary>
        FM_OMNIFONT = 1,
        /// <summary>
        /// Dot-matrix print: letters made of separate dots.
        /// </summary>
        FM_DRAFTDOT = 2,
        /// <summary>
        /// Handwritten (handprint) text.
        /// </summary>
        FM_HANDPRINT = 3,
    }

    /// <summary>
    /// Bar code type. Real types run from NONE up to BOUNDARIES - 1, and stay below 64 to fit
    /// LETTERINFO; BOUNDARIES is also the length of every BAR_ENA array.
    /// </summary>
    public enum BAR_TYPE : int
    {
        /// <summary>
        /// Not a bar code.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Code 39.
        /// </summary>
        CODE39 = 1,
        /// <summary>
        /// Code 128.
        /// </summary>
        CODE128 = 2,
        /// <summary>
        /// EAN-13.
        /// </summary>
        EAN13 = 3,
        /// <summary>
        /// UPC-A.
        /// </summary>
        UPCA = 4,
        /// <summary>
        /// Interleaved 2 of 5.
        /// </summary>
        ITF = 5,
        /// <summary>
        /// PDF417.
        /// </summary>
        PDF417 = 6,
        /// <summary>
        /// QR code.
        /// </summary>
        QR = 7,
        /// <summary>
        /// Data Matrix.
        /// </summary>
        DATAMATRIX = 8,
        /// <summary>
        /// Pharmacode; not told apart in automatic detection.
        /// </summary>
        PHARMACODE = 20,
        /// <summary>
        /// Two-digit UPC extension; cannot be enabled without UPCA.
        /// </summary>
        UPC_EXT2 = 37,
        /// <summary>
        /// Five-digit UPC extension; cannot be enabled without UPCA.
        /// </summary>
        UPC_EXT5 = 38,
        /// <summary>
        /// Number of bar code types; not a type.
        /// </summary>
        BOUNDARIES = 41,
    }

    /// <summary>
    /// One entry of a bar type array, indexed by BAR_TYPE.
    /// </summary>
    public enum BAR_ENA : int
    {
        /// <summary>
        /// The bar type is off.
        /// </summary>
        BAR_DISABLED = 0,
        /// <summary>
        /// The bar type is on.
        /// </summary>
        BAR_ENABLED = 1,
    }

    /// <summary>
    /// Character filter of a zone.
    /// </summary>
    public enum CHR_FILTER : int
    {
        /// <summary>
        /// The DefaultFilter setting applies.
        /// </summary>
        FILTER_DEFAULT = 0,
    }

    /// <summary>
    /// Type of a zone.
    /// </summary>
    public enum ZONETYPE : int
    {
        /// <summary>
        /// Flowing text.
        /// </summary>
        WT_FLOW = 0,
        /// <summary>
        /// A table: its cells form a grid.
        /// </summary>
        WT_TABLE = 1,
    }

    /// <summary>
    /// Checking control of a zone; kRecInitZone resets it to 0.
    /// </summary>
    public enum CHKCONTROL : int
    {
    }

    /// <summary>
    /// Where kRecSetLetters stores the letters of a page.
    /// </summary>
    public enum LETTERSTRENGTH : int
    {
        /// <summary>
        /// Raw space: the letters as found on the original image.
        /// </summary>
        LS_RAW = 0,
        /// <summary>
        /// Recognized space: the letters of the formatted result.
        /// </summary>
        LS_RECOGNIZED = 1,
    }

    /// <summary>
    /// State of a zone after form template matching.
    /// </summary>
    public enum FTE_ZONE_STATE : int
    {
        /// <summary>
        /// The zone is in order; clearing the user state sets it back to this.
        /// </summary>
        FTE_ZONE_OK = 0,
    }

    /// <summary>
    /// Number of reference anchors of a zone.
    /// </summary>
    public enum REF_ANCHOR_MODE : int
    {
        /// <summary>
        /// No anchor.
        /// </summary>
        REF_ANCHOR_0 = 0,
        /// <summary>
        /// One anchor.
        /// </summary>
        REF_ANCHOR_1 = 1,
        /// <summary>
        /// Two anchors.
        /// </summary>
        REF_ANCHOR_2 = 2,
        /// <summary>
        /// Four anchors.
        /// </summary>
        REF_ANCHOR_4 = 4,
    }

    /// <summary>
    /// Speed and accuracy trade-off (TradeOff setting).
    /// </summary>
    public enum RMTRADEOFF : int
    {
    }

    /// <summary>
    /// Colour retention (RetainColor setting).
    /// </summary>
    public enum RETAINCOLOR : int
    {
    }

    /// <summary>
    /// OMR frame (OMRFrame setting).
    /// </summary>
    public enum OMR_FRAME : int
    {
    }

    /// <summary>
    /// OMR sensitivity (OMRSense setting).
    /// </summary>
    public enum OMR_SENSE : int
    {
    }

    /// <summary>
    /// Handprint style (HNRStyle setting).
    /// </summary>
    public enum HNR_STYLE : int
    {
    }

    /// <summary>
    /// Mode of kRecLocateHandwriting.
    /// </summary>
    public enum LOCATEHANDWRITINGMODE : int
    {
    }

    /// <summary>
    /// Mode of kRecCreateHandwritingPage.
    /// </summary>
    public enum CREATEHANDWRINGPAGEMODE : int
    {
    }

    /// <summary>
    /// Direct text output format (DTXTFormat setting).
    /// </summary>
    public enum DTXTOUTPUTFORMATS : int
    {
    }

    #endregion

    #region Languages

    /// <summary>
    /// Recognition language. CURRENT_LANGUAGE is the number of languages and the length of
    /// every LANG_ENA array.
    /// </summary>
    public enum LANGUAGES : int
    {
        /// <summary>
        /// English.
        /// </summary>
        LANG_ENG = 0,
        /// <summary>
        /// German.
        /// </summary>
        LANG_GER = 1,
        /// <summary>
        /// French.
        /// </summary>
        LANG_FRE = 2,
        /// <summary>
        /// Italian.
        /// </summary>
        LANG_ITA = 3,
        /// <summary>
        /// Spanish.
        /// </summary>
        LANG_SPA = 4,
        /// <summary>
        /// Portuguese.
        /// </summary>
        LANG_POR = 5,
        /// <summary>
        /// Dutch.
        /// </summary>
        LANG_DUT = 6,
        /// <summary>
        /// Polish.
        /// </summary>
        LANG_POL = 7,
        /// <summary>
        /// Russian.
        /// </summary>
        LANG_RUS = 8,
        /// <summary>
        /// Number of languages; not a language.
        /// </summary>
        CURRENT_LANGUAGE = 127,
    }

    /// <summary>
    /// One entry of a language array, indexed by LANGUAGES.
    /// </summary>
    public enum LANG_ENA : int
    {
        /// <summary>
        /// The language is off.
        /// </summary>
        LANG_DISABLED = 0,
        /// <summary>
        /// The language is on.
        /// </summary>
        LANG_ENABLED = 1,
    }

    /// <summary>
    /// How kRecFindLanguageEx reads the language name it is given.
    /// </summary>
    public enum LANGUAGE_CODE : int
    {
        /// <summary>
        /// The English name, such as "German".
        /// </summary>
        LCODE_NAME = 0,
        /// <summary>
        /// The two-letter ISO 639-1 code, such as "de".
        /// </summary>
        LCODE_ISO2 = 1,
    }

    /// <summary>
    /// Type of an output code page, as kRecGetCodePageInfo reports it.
    /// </summary>
    public enum OUTCODEPAGETYPE : int
    {
        /// <summary>
        /// One byte a character.
        /// </summary>
        OCP_SINGLEBYTE = 0,
        /// <summary>
        /// One or more bytes a character.
        /// </summary>
        OCP_MULTIBYTE = 1,
    }

    #endregion

    #region Settings

    /// <summary>
    /// Type of a setting.
    /// </summary>
    public enum STSTYPES : int
    {
        /// <summary>
        /// A node of the settings tree with no value of its own.
        /// </summary>
        STS_NONE = 0,
        /// <summary>
        /// Integer.
        /// </summary>
        STS_INT = 1,
        /// <summary>
        /// Boolean.
        /// </summary>
        STS_BOOL = 2,
        /// <summary>
        /// Double.
        /// </summary>
        STS_DOUBLE = 3,
        /// <summary>
        /// String of 8-bit characters.
        /// </summary>
        STS_STRING = 4,
        /// <summary>
        /// Unicode string.
        /// </summary>
        STS_USTRING = 5,
        /// <summary>
        /// Integer restricted to the values of its enum elements.
        /// </summary>
        STS_ENUM = 6,
        /// <summary>
        /// Array of integers.
        /// </summary>
        STS_ARRAY_INT = 7,
        /// <summary>
        /// Array of booleans.
        /// </summary>
        STS_ARRAY_BOOL = 8,
        /// <summary>
        /// Array of doubles.
        /// </summary>
        STS_ARRAY_DOUBLE = 9,
        /// <summary>
        /// Array of enum values.
        /// </summary>
        STS_ARRAY_ENUM = 10,
        /// <summary>
        /// Set: one boolean for each enum element, read and written as a boolean array.
        /// </summary>
        STS_SET = 11,
    }

    /// <summary>
    /// Flags of a created setting.
    /// </summary>
    [Flags]
    public enum STSFLAGS : int
    {
        /// <summary>
        /// No flag.
        /// </summary>
        STSF_NONE = 0,
        /// <summary>
        /// The value cannot be changed by a set call.
        /// </summary>
        STSF_READONLY = 1,
        /// <summary>
        /// The setting is left out of the files kRecSettingSave writes.
        /// </summary>
        STSF_NOSAVE = 2,
    }

    #endregion

    #region Scanner

    /// <summary>
    /// Scanner resolutions, one bit each; a capability is their OR.
    /// </summary>
    [Flags]
    public enum RSDRS : int
    {
        /// <summary>
        /// 100 dpi.
        /// </summary>
        RS_100 = 0x01,
        /// <summary>
        /// 150 dpi.
        /// </summary>
        RS_150 = 0x02,
        /// <summary>
        /// 200 dpi.
        /// </summary>
        RS_200 = 0x04,
        /// <summary>
        /// 300 dpi.
        /// </summary>
        RS_300 = 0x08,
        /// <summary>
        /// 400 dpi.
        /// </summary>
        RS_400 = 0x10,
        /// <summary>
        /// 600 dpi.
        /// </summary>
        RS_600 = 0x20,
    }

    /// <summary>
    /// Scanner bits per sample, one bit each; a capability is their OR.
    /// </summary>
    [Flags]
    public enum RSDII : int
    {
        /// <summary>
        /// Black and white, 1 bit per pixel.
        /// </summary>
        BPS_1 = 0x01,
        /// <summary>
        /// Gray, 8 bits per pixel.
        /// </summary>
        BPS_8 = 0x02,
        /// <summary>
        /// Colour, 24 bits per pixel.
        /// </summary>
        BPS_24 = 0x04,
    }

    /// <summary>
    /// Scanner paper source, one bit each; a capability is their OR.
    /// </summary>
    [Flags]
    public enum RSDPS : int
    {
        /// <summary>
        /// The flatbed.
        /// </summary>
        PS_FLATBED = 0x01,
        /// <summary>
        /// The automatic document feeder.
        /// </summary>
        PS_ADF = 0x02,
    }

    /// <summary>
    /// Scanner duplex mode, one bit each; a capability is their OR.
    /// </summary>
    [Flags]
    public enum RSDDX : int
    {
        /// <summary>
        /// One side of each sheet.
        /// </summary>
        DX_SIMPLEX = 0x01,
        /// <summary>
        /// Both sides of each sheet.
        /// </summary>
        DX_DUPLEX = 0x02,
    }

    /// <summary>
    /// Scan orientation, one bit each; a capability is their OR.
    /// </summary>
    [Flags]
    public enum RSDOR : int
    {
        /// <summary>
        /// Portrait.
        /// </summary>
        OR_PORTRAIT = 0x01,
        /// <summary>
        /// Landscape.
        /// </summary>
        OR_LANDSCAPE = 0x02,
    }

    /// <summary>
    /// Orientations a paper size is supported in; both bits when it is supported in both.
    /// </summary>
    [Flags]
    public enum RSDPO : int
    {
        /// <summary>
        /// Portrait.
        /// </summary>
        PO_PORTRAIT = 0x01,
        /// <summary>
        /// Landscape.
        /// </summary>
        PO_LANDSCAPE = 0x02,
    }

    /// <summary>
    /// Standard paper size.
    /// </summary>
    public enum RSDPP : int
    {
        /// <summary>
        /// A4, 210 x 297 mm.
        /// </summary>
        PP_A4 = 1,
        /// <summary>
        /// A5, 148 x 210 mm.
        /// </summary>
        PP_A5 = 2,
        /// <summary>
        /// A3, 297 x 420 mm.
        /// </summary>
        PP_A3 = 3,
        /// <summary>
        /// US Letter, 8.5 x 11 inches.
        /// </summary>
        PP_LETTER = 4,
        /// <summary>
        /// US Legal, 8.5 x 14 inches.
        /// </summary>
        PP_LEGAL = 5,
    }

    /// <summary>
    /// Scan start mode.
    /// </summary>
    public enum RSDST : int
    {
    }

    /// <summary>
    /// Scanner dropout colour.
    /// </summary>
    public enum RSDLC : int
    {
    }

    /// <summary>
    /// Scanner adjustment capability.
    /// </summary>
    public enum RSDAD : int
    {
    }

    /// <summary>
    /// State of the automatic document feeder.
    /// </summary>
    public enum RSDAS : int
    {
    }

    /// <summary>
    /// Where kRecScanInit finds its scanner ini file.
    /// </summary>
    public enum SCAN_INI : int
    {
    }

    #endregion

    #region Documents

    /// <summary>
    /// How RecCreateDoc treats the document file.
    /// </summary>
    public enum DOCOPENMODE : int
    {
        /// <summary>
        /// A new document; an existing file of that name is replaced.
        /// </summary>
        DOCOPEN_REPLACE = 0,
        /// <summary>
        /// A new document; fails with IMF_FILE_ERR when the file already exists.
        /// </summary>
        DOCOPEN_NEW = 1,
    }

    /// <summary>
    /// How much of a page's layout the output keeps.
    /// </summary>
    public enum OUTPUTLEVEL : int
    {
        /// <summary>
        /// Text only, one line for each text line.
        /// </summary>
        OL_TEXT = 0,
        /// <summary>
        /// Text with paragraphs and character formatting, in reading order.
        /// </summary>
        OL_FLOW = 1,
        /// <summary>
        /// Text with formatting, each block kept at its place on the page.
        /// </summary>
        OL_PAGE = 2,
    }

    /// <summary>
    /// How RecFindTextFirst matches the words it looks for.
    /// </summary>
    [Flags]
    public enum FindTextFlags : int
    {
        /// <summary>
        /// Case is ignored and a word may match inside a longer word.
        /// </summary>
        FTF_ANY = 0,
        /// <summary>
        /// Case must match.
        /// </summary>
        FTF_MATCHCASE = 1,
        /// <summary>
        /// Only whole words match.
        /// </summary>
        FTF_WHOLEWORD = 2,
    }

    /// <summary>
    /// Mark RecProcessText sets on, or clears from, found text.
    /// </summary>
    [Flags]
    public enum FindTextAction : int
    {
        /// <summary>
        /// Highlighted.
        /// </summary>
        FTA_HIGHLIGHT = 1,
        /// <summary>
        /// Underlined.
        /// </summary>
        FTA_UNDERLINE = 2,
        /// <summary>
        /// Struck out.
        /// </summary>
        FTA_STRIKEOUT = 4,
    }

    /// <summary>
    /// Page save flags (HPAGESaveFlags setting).
    /// </summary>
    public enum HPAGESaveFlags : int
    {
    }

    /// <summary>
    /// Document formatter mode (DocFormatterMode setting).
    /// </summary>
    public enum DocFormatter_Mode : int
    {
    }

    #endregion
}

namespace OmniPageCSDK.CAPI
{
    /// <summary>
    /// Slots of Settings.handles that DefaultValues reads. Each member has the value of the
    /// Settings.Handles member that the Settings property of the same name uses.
    /// </summary>
    internal enum index : int
    {
        /// <summary>
        /// Slot of the TimeOut setting, "Kernel.TimeOut".
        /// </summary>
        IRV_TIMEOUT_TOTAL = (int)Settings.Handles.TimeOut,
        /// <summary>
        /// Slot of the NonGriddedTableDetection setting, "Kernel.Decomp.EnableNonGrid".
        /// </summary>
        IRV_TABLEDETECT_NONGRIDDED = (int)Settings.Handles.NonGriddedTableDetection,
        /// <summary>
        /// Slot of the ForceSingleColumn setting, "Kernel.Decomp.ForceSingleColumn".
        /// </summary>
        IRV_COLUMNARRANGEMENT = (int)Settings.Handles.ForceSingleColumn,
        /// <summary>
        /// Slot of the PageDescription setting, "Kernel.Decomp.PageDesc".
        /// </summary>
        IRV_PAGEDESCRIPTION = (int)Settings.Handles.PageDescription,
        /// <summary>
        /// Slot of the ImageDownsample setting, "Kernel.Img.ViewDownsample".
        /// </summary>
        IDR_IMAGE_DOWNSAMPLE = (int)Settings.Handles.ImageDownsample,
        /// <summary>
        /// Slot of the PreserveOriginalImage setting, "Kernel.Img.KeepOriginalImage".
        /// </summary>
        IDR_PRESERVE_ORIGINAL = (int)Settings.Handles.PreserveOriginalImage,
        /// <summary>
        /// Slot of the FaxCorrection setting, "Kernel.Img.FaxCorrectionEnabled".
        /// </summary>
        IDR_FAXCORRECTION = (int)Settings.Handles.FaxCorrection,
        /// <summary>
        /// Slot of the ThumbnailImageInfo setting, "Kernel.Img.Thumbnail.BitsPerPixel".
        /// </summary>
        IDR_IMAGE_BITPERPIXEL = (int)Settings.Handles.ThumbnailImageInfoBPP,
        /// <summary>
        /// Slot of the ThumbnailImageInfo setting, "Kernel.Img.Thumbnail.Size.X".
        /// </summary>
        IDR_IMAGE_WIDTH = (int)Settings.Handles.ThumbnailImageInfoX,
        /// <summary>
        /// Slot of the ThumbnailImageInfo setting, "Kernel.Img.Thumbnail.Size.Y".
        /// </summary>
        IDR_IMAGE_HEIGHT = (int)Settings.Handles.ThumbnailImageInfoY,
        /// <summary>
        /// Slot of the ThumbnailColor setting, "Kernel.Img.Thumbnail.Color".
        /// </summary>
        IDR_IMAGE_COLOR = (int)Settings.Handles.ThumbnailColor,
        /// <summary>
        /// Slot of the BinarizationMode setting, "Kernel.Img.Binarization.SecondaryMode".
        /// </summary>
        IMG_CONVERSION_MODE = (int)Settings.Handles.BinarizationMode,
        /// <summary>
        /// Slot of the Brightness setting, "Kernel.Img.Binarization.Brightness".
        /// </summary>
        IMG_CONVERSION_BRIGHTNESS = (int)Settings.Handles.Brightness,
        /// <summary>
        /// Slot of the Threshold setting, "Kernel.Img.Binarization.Threshold".
        /// </summary>
        IMG_CONVERSION_THRESHOLD = (int)Settings.Handles.Threshold,
        /// <summary>
        /// Slot of the InversionMode setting, "Kernel.Img.Invert".
        /// </summary>
        IMG_CONVERSION_INVERSION = (int)Settings.Handles.InversionMode,
        /// <summary>
        /// Slot of the DeskewMode setting, "Kernel.Img.Deskew.Mode".
        /// </summary>
        IMG_CONVERSION_DESKEW = (int)Settings.Handles.DeskewMode,
        /// <summary>
        /// Slot of the Slope setting, "Kernel.Img.Deskew.Slope".
        /// </summary>
        IMG_CONVERSION_SLOPE = (int)Settings.Handles.Slope,
        /// <summary>
        /// Slot of the RotationMode setting, "Kernel.Img.Rotation".
        /// </summary>
        IMG_CONVERSION_ROTATION = (int)Settings.Handles.RotationMode,
        /// <summary>
        /// Slot of the LineOrder setting, "Kernel.Img.LineOrder".
        /// </summary>
        IMG_CONVERSION_LINEORDER = (int)Settings.Handles.LineOrder,
        /// <summary>
        /// Slot of the Padding setting, "Kernel.Img.Padding".
        /// </summary>
        IMG_CONVERSION_PADDING = (int)Settings.Handles.Padding,
        /// <summary>
        /// Slot of the RGBOrder setting, "Kernel.Img.RGBOrder".
        /// </summary>
        IMG_CONVERSION_RGBORDER = (int)Settings.Handles.RGBOrder,
        /// <summary>
        /// Slot of the StretchMode setting, "Kernel.Img.StretchMode".
        /// </summary>
        IMG_CONVERSION_STRETCHMODE = (int)Settings.Handles.StretchMode,
        /// <summary>
        /// Slot of the ResolutionEnhancementMode setting, "Kernel.Img.ResolutionEnhancement".
        /// </summary>
        IMG_CONVERSION_RESENH = (int)Settings.Handles.ResolutionEnhancementMode,
        /// <summary>
        /// Slot of the Despeckle setting, "Kernel.Img.DespeckleMode".
        /// </summary>
        IMG_NOISE_DESPECKLE = (int)Settings.Handles.Despeckle,
        /// <summary>
        /// Slot of the ConversionMode setting, "Kernel.Img.Binarization.PrimaryMode".
        /// </summary>
        IMG_CONVERSION_IMG_TYPE = (int)Settings.Handles.ConversionMode,
        /// <summary>
        /// Slot of the DecompositionMode setting, "Kernel.Decomp.Method".
        /// </summary>
        IMG_CONVERSION_IMG_COLOR_DECOMP = (int)Settings.Handles.DecompositionMode,
        /// <summary>
        /// Slot of the DefaultRecognitionModule setting, "Kernel.OcrMgr.DefaultRecognitionModule".
        /// </summary>
        IRV_RECOGNITION_MODULE = (int)Settings.Handles.DefaultRecognitionModule,
        /// <summary>
        /// Slot of the DropoutColorWeights setting, "Kernel.Img.DropoutColor.Red".
        /// </summary>
        IDR_DROPOUT_COLOR_RED = (int)Settings.Handles.DropoutColorRed,
        /// <summary>
        /// Slot of the DropoutColorWeights setting, "Kernel.Img.DropoutColor.Green".
        /// </summary>
        IDR_DROPOUT_COLOR_GREEN = (int)Settings.Handles.DropoutColorGreen,
        /// <summary>
        /// Slot of the DropoutColorWeights setting, "Kernel.Img.DropoutColor.Blue".
        /// </summary>
        IDR_DROPOUT_COLOR_BLUE = (int)Settings.Handles.DropoutColorBlue,
        /// <summary>
        /// Slot of the TradeOff setting, "Kernel.OcrMgr.TradeOff".
        /// </summary>
        IRV_RM_TRADEOFF = (int)Settings.Handles.RMTradeOff,
        /// <summary>
        /// Slot of the DefaultFillingMethod setting, "Kernel.OcrMgr.DefaultFillingMethod".
        /// </summary>
        IRV_RESULT_COLORING_MODE = (int)Settings.Handles.DefaultFillingMethod,
        /// <summary>
        /// Slot of the RetainColor setting, "Kernel.OcrMgr.RetainColor".
        /// </summary>
        IRV_RM_RETAIN_COLOR = (int)Settings.Handles.RetainColor,
        /// <summary>
        /// Slot of the OMRFill setting, "Kernel.Ocr.OMR.Fill".
        /// </summary>
        IRV_OMR_FILL = (int)Settings.Handles.OMRFill,
        /// <summary>
        /// Slot of the OMRFrame setting, "Kernel.Ocr.OMR.Frame".
        /// </summary>
        IRV_OMR_FRAME = (int)Settings.Handles.OMRFrame,
        /// <summary>
        /// Slot of the OMRSense setting, "Kernel.Ocr.OMR.Sense".
        /// </summary>
        IRV_OMR_SENSE = (int)Settings.Handles.OMRSense,
        /// <summary>
        /// Slot of the HNRStyle setting, "Kernel.Ocr.HNR.Database".
        /// </summary>
        IRV_HNR_STYLE = (int)Settings.Handles.HNRStyle,
        /// <summary>
        /// Slot of the HNRBoxData setting, "Kernel.Ocr.HNR.box_height".
        /// </summary>
        IRV_HNR_BOXHEIGHT = (int)Settings.Handles.HNRBoxHeight,
        /// <summary>
        /// Slot of the HNRBoxData setting, "Kernel.Ocr.HNR.box_space".
        /// </summary>
        IRV_HNR_BOXTYPE = (int)Settings.Handles.HNRBoxSpace,
        /// <summary>
        /// Slot of the HNRBoxData setting, "Kernel.Ocr.HNR.box_width".
        /// </summary>
        IRV_HNR_BOXWIDTH = (int)Settings.Handles.HNRBoxWidth,
        /// <summary>
        /// Slot of the HNRSpaceInclusion setting, "Kernel.Ocr.HNR.Spaces".
        /// </summary>
        IRV_HNR_SPACEINCLUSION = (int)Settings.Handles.HNRSpaces,
        /// <summary>
        /// Slot of the JPGQuality setting, "Kernel.Imf.JPG.Quality".
        /// </summary>
        IMF_IMAGEGEN_JPGQUAL = (int)Settings.Handles.JPGQuality,
        /// <summary>
        /// Slot of the BarTypes setting, "Kernel.OcrMgr.BarTypes".
        /// </summary>
        IMAGE_DETECT_BARCODES = (int)Settings.Handles.BarTypes,
        /// <summary>
        /// Slot of the UILanguage setting, "Global.UILanguage".
        /// </summary>
        IRV_UI_LANGUAGE = (int)Settings.Handles.UILanguage,
        /// <summary>
        /// Slot of the PdfTagInfo setting, "Kernel.Imf.PDF.UseTagInfo".
        /// </summary>
        IMF_PDF_TAG_INFO = (int)Settings.Handles.PDFTagInfo,
        /// <summary>
        /// Slot of the DefaultFilter setting, "Kernel.Chr.DefaultFilter".
        /// </summary>
        IRV_FILTER = (int)Settings.Handles.DefaultFilter,
        /// <summary>
        /// Slot of the TrainingFileName setting, "Kernel.OcrMgr.Training.FileName".
        /// </summary>
        IRV_FILTER_TRAINING = (int)Settings.Handles.TrainingFileName,
        /// <summary>
        /// Slot of the Languages setting, "Kernel.Languages".
        /// </summary>
        IRV_LANGUAGE = (int)Settings.Handles.Languages,
        /// <summary>
        /// Slot of the LanguagesPlus setting, "Kernel.Chr.LanguagesPlus".
        /// </summary>
        IRV_ADDLANGS = (int)Settings.Handles.LanguagesPlus,
        /// <summary>
        /// Slot of the FilterPlus setting, "Kernel.Chr.FilterPlus".
        /// </summary>
        IRV_FILTER_PLUS = (int)Settings.Handles.FilterPlus,
        /// <summary>
        /// Slot of the DTXTFormat setting, "Kernel.DTXT.DirectTxtFormat".
        /// </summary>
        IDR_DTXT_FORMAT = (int)Settings.Handles.DTXTFormat,
        /// <summary>
        /// Slot of the RejectedSymbol setting, "Kernel.Chr.Rejected".
        /// </summary>
        OEM_REJECT_SYMBOL = (int)Settings.Handles.RejectedSymbol,
        /// <summary>
        /// Slot of the MissingSymbol setting, "Kernel.Chr.Missing".
        /// </summary>
        OEM_MISSING_SYMBOL = (int)Settings.Handles.MissingSymbol,
        /// <summary>
        /// Slot of the Spell setting, "Kernel.OcrMgr.Spell.SpellEnabled".
        /// </summary>
        OEM_SPELLER = (int)Settings.Handles.Spell,
        /// <summary>
        /// Slot of the SpellLanguage setting, "Kernel.OcrMgr.Spell.SpellLang".
        /// </summary>
        IRV_SPELLCHECK_LANGUAGE = (int)Settings.Handles.SpellLanguage,
        /// <summary>
        /// Slot of the JPGGrayQualityMult setting, "Kernel.Imf.JPG.GrayQualityMult".
        /// </summary>
        IMF_IMAGEGEN_JPGGRAYQUALITY = (int)Settings.Handles.JPGGrayQualityMult,
        /// <summary>
        /// Slot of the JP2KQualityModeIsSlopeThrBased setting, "Kernel.Imf.JP2K.QualityModeIsSlopeThrBased".
        /// </summary>
        IMF_IMAGEGEN_JP2KQUALITYMODE = (int)Settings.Handles.JP2KQualityModeIsSlopeThrBased,
        /// <summary>
        /// Slot of the JP2KAlternativeCfg setting, "Kernel.Imf.JP2K.AlternativeCfg".
        /// </summary>
        IMF_IMAGEGEN_JP2KALTERNATIVECFG = (int)Settings.Handles.JP2KAlternativeCfg,
        /// <summary>
        /// Slot of the JP2KColorSlopeThrMin setting, "Kernel.Imf.JP2K.ColorSlopeThrMin".
        /// </summary>
        IMF_IMAGEGEN_JP2KCOLORSLOPETHRMIN = (int)Settings.Handles.JP2KColorSlopeThrMin,
        /// <summary>
        /// Slot of the JP2KColorSlopeThrMax setting, "Kernel.Imf.JP2K.ColorSlopeThrMax".
        /// </summary>
        IMF_IMAGEGEN_JP2KCOLORSLOPETHRMAX = (int)Settings.Handles.JP2KColorSlopeThrMax,
        /// <summary>
        /// Slot of the JP2KGraySlopeThrMin setting, "Kernel.Imf.JP2K.GraySlopeThrMin".
        /// </summary>
        IMF_IMAGEGEN_JP2KGRAYSLOPETHRMIN = (int)Settings.Handles.JP2KGraySlopeThrMin,
        /// <summary>
        /// Slot of the JP2KGraySlopeThrMax setting, "Kernel.Imf.JP2K.GraySlopeThrMax".
        /// </summary>
        IMF_IMAGEGEN_JP2KGRAYSLOPETHRMAX = (int)Settings.Handles.JP2KGraySlopeThrMax,
        /// <summary>
        /// Slot of the JPGCodingFlags setting, "Kernel.Imf.JPG.JPGCodingFlags".
        /// </summary>
        IMF_IMAGEGEN_JPGCODING_FLAGS = (int)Settings.Handles.JPGCodingFlags,
        /// <summary>
        /// Slot of the OCRThreadCount setting, "Kernel.RPP.RecThreadCount".
        /// </summary>
        IRV_THREADCOUNT_OCR = (int)Settings.Handles.OCRThreadCount,
        /// <summary>
        /// Slot of the WMPQuality setting, "Kernel.Imf.WMP.Quality".
        /// </summary>
        IMF_IMAGEGEN_WMPQUAL = (int)Settings.Handles.WMPQuality,
        /// <summary>
        /// Slot of the PDFRecognitionMode setting, "Kernel.OcrMgr.PDF.RecognitionMode".
        /// </summary>
        IMF_PDFRECMODE = (int)Settings.Handles.PDFRecognitionMode,
        /// <summary>
        /// Slot of the PDFProcessingMode setting, "Kernel.OcrMgr.PDF.ProcessingMode".
        /// </summary>
        IMF_PDFPROCMODE = (int)Settings.Handles.PDFProcessingMode,
        /// <summary>
        /// Slot of the PDFEncryption setting, "Kernel.Imf.PDF.PDFSecurity.Type".
        /// </summary>
        IMF_IMAGEGEN_ENCRYPTION = (int)Settings.Handles.ImfPDFEncryption,
        /// <summary>
        /// Slot of the DTxtPDFBWImageQuality setting, "Kernel.DTxt.PDF.BWQuality".
        /// </summary>
        IMF_IMG_PDFBWIMGQUAL = (int)Settings.Handles.DTxtPDFBWQuality,
        /// <summary>
        /// Slot of the DTxtPDFColorImageQuality setting, "Kernel.DTxt.PDF.ColorQuality".
        /// </summary>
        IMF_IMG_PDFCOLORIMGQUAL = (int)Settings.Handles.DTxtPDFColorQuality,
        /// <summary>
        /// Slot of the DTxtMRCLevel setting, "Kernel.DTxt.PDF.UseMRC".
        /// </summary>
        IMF_MRCLEVEL = (int)Settings.Handles.DTxtMRCLevel,
        /// <summary>
        /// Slot of the PDFCompatibility setting, "Kernel.Imf.PDF.Compatibility".
        /// </summary>
        IMF_PDFCOMPATIBILITY = (int)Settings.Handles.PDFCompatibility,
    }

    /// <summary>
    /// Slots of Settings.handlesPlus that DefaultValues reads, valued like index but from
    /// Settings.HandlesPlus.
    /// </summary>
    internal enum indexplus : int
    {
        /// <summary>
        /// Slot of the OutputLevel setting, "APIPlus.Output.OutputLevel".
        /// </summary>
        IDR_OUTPUTLEVEL = (int)Settings.HandlesPlus.OutputLevel,
        /// <summary>
        /// Slot of the OutputFormat setting, "APIPlus.Output.TextFormat".
        /// </summary>
        IDR_OUTFORMAT = (int)Settings.HandlesPlus.TextFormat,
        /// <summary>
        /// Slot of the HPAGESaveFlags setting, "APIPlus.HPAGE.SaveFlags".
        /// </summary>
        IDR_HPAGESAVE_FLAGS = (int)Settings.HandlesPlus.HPAGESaveFlags,
        /// <summary>
        /// Slot of the DocFormatterMode setting, "Formatter.df.mode".
        /// </summary>
        IMF_WORDOPTIONSTYLE = (int)Settings.HandlesPlus.DocFormatterMode,
    }
}

namespace OmniPageCSDK.ArgTypes
{
    #region Geometry

    /// <summary>
    /// Rectangle in pixels, four 32-bit values (16 bytes).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    /// <summary>
    /// Point in pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// Width and height, in pixels or in dpi where a resolution is meant.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SIZE
    {
        public SIZE(int cx, int cy)
        {
            this.cx = cx;
            this.cy = cy;
        }
        public int cx;
        public int cy;
    }

    #endregion

    #region Image

    /// <summary>
    /// Describes an image buffer: size, resolution and pixel layout. Filled in place by the
    /// engine or handed to it with a bitmap.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class IMG_INFO
    {
        /// <summary>
        /// Width and height in pixels.
        /// </summary>
        public SIZE Size;
        /// <summary>
        /// Horizontal and vertical resolution in dpi.
        /// </summary>
        public SIZE DPI;
        public ushort BitsPerPixel;
        /// <summary>
        /// Length of one row in bytes, padding included.
        /// </summary>
        public uint BytesPerLine;
        /// <summary>
        /// True when the pixels are palette indices; a 4-byte BOOL on the native side.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsPalette;
        /// <summary>
        /// Reserved, always IntPtr.Zero.
        /// </summary>
        public IntPtr DummyS;
    }

    /// <summary>
    /// Joint of an open book found on a page: the line between its two pages.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class CUT_INFO
    {
        /// <summary>
        /// Where the joint meets the top edge of the image.
        /// </summary>
        public POINT ptTop;
        /// <summary>
        /// Where the joint meets the bottom edge of the image.
        /// </summary>
        public POINT ptBottom;
    }

    /// <summary>
    /// A ruling line found on an image.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class RLINE
    {
        public POINT ptStart;
        public POINT ptEnd;
        /// <summary>
        /// Line width in pixels.
        /// </summary>
        public int width;
    }

    #endregion

    #region Zones and cells

    /// <summary>
    /// A zone as the caller sees it. The check-word callback is kept as an object here and
    /// travels to the engine as a function pointer in <see cref="_ZONE"/>.
    /// </summary>
    public class ZONE
    {
        public ZONE()
        {
        }

        /// <summary>
        /// Builds the zone from its native form. A check-word function pointer that came from a
        /// CHECKWORD_CB gives back that same object.
        /// </summary>
        public ZONE(_ZONE zone)
        {
            rectBBox = zone.rectBBox;
            type = zone.type;
            fm = zone.fm;
            rm = zone.rm;
            filter = zone.filter;
            chk_control = zone.chk_control;
            userdata = zone.userdata;
            chk_fn = zone.chk_fn == null ? null : zone.chk_fn.Target as CHECKWORD_CB;
            chk_sect = zone.chk_sect;
        }

        /// <summary>
        /// Bounding box of the zone in pixels.
        /// </summary>
        public RECT rectBBox;
        public ZONETYPE type;
        public FILLINGMETHOD fm;
        public RECOGNITIONMODULE rm;
        public CHR_FILTER filter;
        public CHKCONTROL chk_control;
        /// <summary>
        /// Value of the caller's own, handed back to the check-word callback.
        /// </summary>
        public int userdata;
        /// <summary>
        /// Checks each word read in the zone; null for none.
        /// </summary>
        public CHECKWORD_CB chk_fn;
        /// <summary>
        /// User dictionary section the words are checked against; at most 15 characters.
        /// </summary>
        public string chk_sect;
    }

    /// <summary>
    /// Native layout of a zone, converted to and from <see cref="ZONE"/>.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class _ZONE
    {
        public _ZONE()
        {
        }

        /// <summary>
        /// Copies a caller's zone; its check-word object is passed on as the delegate it keeps,
        /// so one callback always gives the same delegate.
        /// </summary>
        public _ZONE(ZONE zone)
        {
            rectBBox = zone.rectBBox;
            type = zone.type;
            fm = zone.fm;
            rm = zone.rm;
            filter = zone.filter;
            chk_control = zone.chk_control;
            userdata = zone.userdata;
            chk_fn = zone.chk_fn == null ? null : zone.chk_fn.callBack;
            chk_sect = zone.chk_sect;
        }

        public RECT rectBBox;
        public ZONETYPE type;
        public FILLINGMETHOD fm;
        public RECOGNITIONMODULE rm;
        public CHR_FILTER filter;
        public CHKCONTROL chk_control;
        public int userdata;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public CHECKWORD_CB.CallBackDelegate chk_fn;
        /// <summary>
        /// Fixed 16-character inline string, matching MAXSECTNAMELEN.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string chk_sect;
    }

    /// <summary>
    /// A table cell and its divider lines.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class CELL_INFO
    {
        /// <summary>
        /// Bounding box of the cell in pixels.
        /// </summary>
        public RECT rectBBox;
        public ZONETYPE type;
        /// <summary>
        /// Visible borders as bits: 1 left, 2 top, 4 right, 8 bottom.
        /// </summary>
        public uint visible;
        /// <summary>
        /// Divider line width in pixels.
        /// </summary>
        public int lineWidth;
        public RLSTYLE lineStyle;
        /// <summary>
        /// Divider line colour packed as Red+Green*256+Blue*65536.
        /// </summary>
        public int lineColor;
    }

    /// <summary>
    /// One cell of a comb zone.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class COMB_CELL_INFO
    {
        /// <summary>
        /// Bounding box of the cell in pixels.
        /// </summary>
        public RECT rectBBox;
        /// <summary>
        /// Number of recognized letters inside the cell.
        /// </summary>
        public int nLetters;
    }

    /// <summary>
    /// Form recognition result of a zone.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FORMRECOGNITIONSTATE
    {
        /// <summary>
        /// Nonzero when the zone matched its form.
        /// </summary>
        public int matched;
        /// <summary>
        /// Share of the zone's letters read without rejection, 0 to 100.
        /// </summary>
        public int confidence;
    }

    #endregion

    #region Recognition results

    /// <summary>
    /// One recognized letter. Indices point into the page's choice, suggestion and font face
    /// strings (kRecGetChoiceStr, kRecGetSuggestionStr, kRecGetFontFaceStr).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class LETTER
    {
        /// <summary>
        /// Bounding box of the letter in pixels.
        /// </summary>
        public int left;
        public int top;
        public int width;
        public int height;
        /// <summary>
        /// Index of the zone the letter belongs to.
        /// </summary>
        public int zone;
        /// <summary>
        /// Font size in points.
        /// </summary>
        public int fontSize;
        /// <summary>
        /// Start of the letter's alternatives in the choice string; see GETALLALTERNATIVES.
        /// </summary>
        public uint ndxChoices;
        public uint cntChoices;
        /// <summary>
        /// Start of the word's suggestions in the suggestion string, same layout as choices.
        /// </summary>
        public uint ndxSuggestions;
        public uint cntSuggestions;
        /// <summary>
        /// Index of the letter's font face in the font face string.
        /// </summary>
        public uint ndxFontFace;
        /// <summary>
        /// Index of the letter's colour.
        /// </summary>
        public uint ndxColor;
        /// <summary>
        /// Engine, filling method and bar code bits; read with the RH_ helpers.
        /// </summary>
        public LETTERINFO info;
        /// <summary>
        /// Error level in the low six bits, with the RE_SUSPECT flags.
        /// </summary>
        public uint err;
        /// <summary>
        /// The letter itself, UTF-16; UNICODE_REJECTED when it could not be read.
        /// </summary>
        public char code;
    }

    /// <summary>
    /// Counts of the work done by recognition.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class STATISTIC
    {
        public int nPages;
        public int nZones;
        public int nLetters;
        /// <summary>
        /// Letters that could not be read.
        /// </summary>
        public int nRejected;
        /// <summary>
        /// Recognition time in milliseconds.
        /// </summary>
        public int recTime;
    }

    /// <summary>
    /// One class of a classification result.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class CLASSIFY_INFO
    {
        /// <summary>
        /// The document class.
        /// </summary>
        public IntPtr hClass;
        /// <summary>
        /// Share of the class's marker words found, in percent.
        /// </summary>
        public uint confidence;
    }

    /// <summary>
    /// Where a searched word was found in a document.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class FoundText
    {
        public int page;
        /// <summary>
        /// Index of the found word in the searched word list.
        /// </summary>
        public int ndxWord;
        /// <summary>
        /// Index of the first found letter in the page's text.
        /// </summary>
        public int position;
        /// <summary>
        /// Number of letters found.
        /// </summary>
        public int length;
        /// <summary>
        /// Bounding box of the found letters in pixels.
        /// </summary>
        public RECT rectBBox;
    }

    /// <summary>
    /// Soft error of a page processed by kRecProcessPagesEx.
    /// </summary>
    public struct RPPERROR
    {
        public RECERR rc;
        /// <summary>
        /// Index of the image file in the processed list.
        /// </summary>
        public int obj;
        /// <summary>
        /// Page of that file.
        /// </summary>
        public int page;
    }

    /// <summary>
    /// Native node of the soft error list.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class _RPPERRORS
    {
        /// <summary>
        /// Next node, IntPtr.Zero at the end of the list.
        /// </summary>
        public IntPtr next;
        public RECERR rc;
        public int obj;
        public int page;
    }

    #endregion

    #region Engine information

    /// <summary>
    /// Describes a bar code type.
    /// </summary>
    public struct BAR_INFO
    {
        /// <summary>
        /// Bit 0 is set for two-dimensional types, bit 1 for types told apart in automatic
        /// detection, bit 2 for extensions that cannot be enabled alone.
        /// </summary>
        public uint BarFlags;
        /// <summary>
        /// The BAR_TYPE value.
        /// </summary>
        public int BarID;
        public string BarName;
    }

    /// <summary>
    /// Native form of <see cref="BAR_INFO"/>.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class _BAR_INFO
    {
        public uint BarFlags;
        public int BarID;
        /// <summary>
        /// Fixed 32-character inline ANSI string.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string BarName;
    }

    /// <summary>
    /// Character box of handprint recognition, in pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct HNR_BOXDATA
    {
        public HNR_BOXDATA(int height, int width, int space)
        {
            box_height = height;
            box_width = width;
            box_space = space;
        }
        public int box_height;
        public int box_width;
        public int box_space;
    }

    /// <summary>
    /// One bundled module. The list ends with a ModuleID of -1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KRECMODULEINFO
    {
        public int ModuleID;
        /// <summary>
        /// The module's version as an ANSI string static to the engine; read it with
        /// Marshal.PtrToStringAnsi.
        /// </summary>
        public IntPtr Version;
    }

    /// <summary>
    /// Properties of a recognition language.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class LANGUAGE_INFO
    {
        /// <summary>
        /// Code page that holds the language's letters.
        /// </summary>
        public int codePage;
        /// <summary>
        /// Nonzero when a spell dictionary exists for the language.
        /// </summary>
        public int spellDict;
    }

    /// <summary>
    /// Describes an output format.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class OUTPUTCONVERTERINFO
    {
        /// <summary>
        /// Fixed 64-character inline string.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string description;
        /// <summary>
        /// Default file name extension, without the dot.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string extension;
    }

    /// <summary>
    /// One element of an enum setting: its symbolic name and value.
    /// </summary>
    public struct SEnumTypeElement
    {
        public string id;
        public int val;
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Progress monitor. Override ProgressMonitorCallBack; the base lets every job run on.
    /// </summary>
    public class PROGMON_CB
    {
        /// <summary>
        /// Native shape: percent done, the context given at registration; nonzero stops the job.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int CallBackDelegate(int percent, IntPtr context);

        public virtual int ProgressMonitorCallBack(int percent, IntPtr context)
        {
            return 0;
        }
    }

    /// <summary>
    /// Called after each page processed or scanned. Override OneTouchCallBack; the base lets
    /// every page run on. Disposed when the call that used it returns, maybe more than once.
    /// </summary>
    public class ONETOUCH_CB : IDisposable
    {
        /// <summary>
        /// Native shape: zero-based page done, its result, the context; nonzero stops the job.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int CallBackDelegate(int nPage, RECERR rc, IntPtr context);

        public virtual int OneTouchCallBack(int nPage, RECERR rc, IntPtr context)
        {
            return 0;
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Checks the words read in a zone. Override CheckWordCallBack; the base accepts every word.
    /// </summary>
    public class CHECKWORD_CB
    {
        /// <summary>
        /// Native shape: the word and the zone's section (UTF-16), the zone's userdata; zero
        /// marks the word suspect.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public delegate int CallBackDelegate([MarshalAs(UnmanagedType.LPWStr)] string word,
            [MarshalAs(UnmanagedType.LPWStr)] string section, int userdata);

        /// <summary>
        /// One delegate per object, so every zone using it hands the engine the same pointer.
        /// </summary>
        internal readonly CallBackDelegate callBack;

        public CHECKWORD_CB()
        {
            callBack = new CallBackDelegate(CheckWordCallBack);
        }

        public virtual int CheckWordCallBack(string word, string section, int userdata)
        {
            return 1;
        }
    }

    /// <summary>
    /// Caller-provided streams for the engine's document IO. Override the callbacks; the base
    /// claims no stream, so the engine keeps to its files. Modes: 0 read, 1 write (create or
    /// truncate), 2 read and write. Seek origins: 0 start, 1 current, 2 end.
    /// </summary>
    public class IOStreamCB
    {
        /// <summary>
        /// Opens a named stream; returns its handle, IntPtr.Zero on failure.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public delegate IntPtr ROpenStreamDelegate([MarshalAs(UnmanagedType.LPWStr)] string name, int mode);
        /// <summary>
        /// Reads up to size bytes into buffer; returns the count read, 0 at the end, -1 on error.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int read_stream_fDelegate(IntPtr stream, IntPtr buffer, int size);
        /// <summary>
        /// Writes size bytes from buffer; returns the count written, -1 on error.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int write_stream_fDelegate(IntPtr stream, IntPtr buffer, int size);
        /// <summary>
        /// Returns the position, -1 on error.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate long tell_stream_fDelegate(IntPtr stream);
        /// <summary>
        /// Moves to offset from origin; returns the new position, -1 on error.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate long seek_stream_fDelegate(IntPtr stream, long offset, int origin);
        /// <summary>
        /// Closes the stream; returns 0 on success.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int RCloseStreamDelegate(IntPtr stream);
        /// <summary>
        /// Returns 0 when the named stream exists and can be opened in mode, -1 if not.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public delegate int access_stream_fDelegate([MarshalAs(UnmanagedType.LPWStr)] string name, int mode);
        /// <summary>
        /// Flushes written data; returns 0 on success.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int commit_stream_fDelegate(IntPtr stream);
        /// <summary>
        /// Cuts the stream at the position; returns 0 on success.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate int trim_stream_fDelegate(IntPtr stream);
        /// <summary>
        /// Returns nonzero when the name belongs to this handler.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public delegate int is_stream_fDelegate([MarshalAs(UnmanagedType.LPWStr)] string name);

        public virtual IntPtr ROpenStreamCallBack(string name, int mode)
        {
            return IntPtr.Zero;
        }

        public virtual int Rread_stream_fCallBack(IntPtr stream, IntPtr buffer, int size)
        {
            return -1;
        }

        public virtual int Rwrite_stream_fCallBack(IntPtr stream, IntPtr buffer, int size)
        {
            return -1;
        }

        public virtual long Rtell_stream_fCallBack(IntPtr stream)
        {
            return -1;
        }

        public virtual long Rseek_stream_fCallBack(IntPtr stream, long offset, int origin)
        {
            return -1;
        }

        public virtual int RCloseStreamCallBack(IntPtr stream)
        {
            return -1;
        }

        public virtual int Raccess_stream_fCallBack(string name, int mode)
        {
            return -1;
        }

        public virtual int Rcommit_stream_fCallBack(IntPtr stream)
        {
            return -1;
        }

        public virtual int Rtrim_stream_fCallBack(IntPtr stream)
        {
            return -1;
        }

        public virtual int Ris_stream_fCallBack(string name)
        {
            return 0;
        }
    }

    #endregion
}

namespace OmniPageCSDK.CAPI
{
    /// <summary>
    /// Last error of the current thread.
    /// </summary>
    public struct Error
    {
        public ArgTypes.RECERR code;
        public int extendedCode;
        public string description;
    }

    /// <summary>
    /// Kind and symbolic name of a return code.
    /// </summary>
    public struct ErrorInfo
    {
        public ArgTypes.RECERR code;
        public ArgTypes.RETCODEINFO info;
        public string symbolic;
    }

    /// <summary>
    /// Description and type of a code page.
    /// </summary>
    public struct CodePageInfo
    {
        public string description;
        public ArgTypes.OUTCODEPAGETYPE type;
    }

    /// <summary>
    /// The user dictionary file in use and its default section.
    /// </summary>
    public struct UserDictionaryInfo
    {
        public string fileName;
        public string defaultSection;
    }

    /// <summary>
    /// Native layout of <see cref="ArgTypes.CELL_INFO"/>, so a contiguous array can be passed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct CELL_INFO_Internal
    {
        public CELL_INFO_Internal(ArgTypes.CELL_INFO cell)
        {
            rectBBox = cell.rectBBox;
            type = cell.type;
            visible = cell.visible;
            lineWidth = cell.lineWidth;
            lineStyle = cell.lineStyle;
            lineColor = cell.lineColor;
        }
        public ArgTypes.RECT rectBBox;
        public ArgTypes.ZONETYPE type;
        public uint visible;
        public int lineWidth;
        public ArgTypes.RLSTYLE lineStyle;
        public int lineColor;
    }
}
