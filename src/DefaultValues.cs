/*
 * Reads the engine's factory defaults for settings, as opposed to their current values, and
 * defines the exceptions used when a setting's type or array length does not fit. A setting can be
 * named by a Setting object, a name string or a raw handle. Each path ends in GetDefaultValue or
 * GetDefaultArrayValue, which pick a typed Settings getter from the setting's STSTYPES. The named
 * properties skip that dispatch and call one typed getter on a fixed handle from Settings.handles
 * or Settings.handlesPlus. They then cast the result to an enum, char or struct. DefaultValues
 * keeps no state, so every read queries the engine again.
 */
using System;
using OmniPageCSDK.ArgTypes;
#pragma warning disable 1591
namespace OmniPageCSDK.CAPI
{
    /// <summary>
    /// exception handling
    /// </summary>
    public class SettingTypeException : SettingBaseException
    {
        /// <summary>
        /// Name of the rejected setting type as given by the thrower; the dispatchers below fill it
        /// with the STSTYPES value's name.
        /// </summary>
        public string settingType;
        /// <summary>
        /// Stays null when the one-argument constructor was used, so a handler must check for null
        /// before reading it.
        /// </summary>
        public string valueType;

        /// <summary>
        /// Used when the setting type itself is not handled, as in the default branches of both
        /// dispatchers in DefaultValues.
        /// </summary>
        public SettingTypeException(string settingTypeName) :
            base(String.Format("Invalid setting type exception: {0}", settingTypeName))
        {
            settingType = settingTypeName;
            valueType = null;
        }

        /// <summary>
        /// Used when a value's type does not match the setting's type; both names are stored in the
        /// fields and also formatted into the message.
        /// </summary>
        public SettingTypeException(string settingTypeName, string valueTypeName) :
            base(String.Format("Invalid value type ({0}) for setting type ({1} exception", valueTypeName, settingTypeName))
        {
            settingType = settingTypeName;
            valueType = valueTypeName;
        }
    }

    /// <summary>
    /// Carries only a fixed message, with no length or index fields, so a handler cannot tell from
    /// the exception which array or length was wrong.
    /// </summary>
    public class IncorrectArrayLengthException : SettingBaseException
    {

        public IncorrectArrayLengthException() :
            base("Incorrect setting array length exception") { }
    }

    /// <summary>
    /// Fixed-message exception with no fields; because it derives from SettingBaseException, one
    /// catch of the base type also catches it.
    /// </summary>
    public class ScannerNotAvailable : SettingBaseException
    {
        public ScannerNotAvailable() : base("Scanner not available - use Scanner Wizard") { }
    }


    /// <summary>
    /// Class describes the default values of application settings.
    /// </summary>
    public sealed class DefaultValues
    {
        #region internal methods
        /// <summary>
        /// Reads the engine's factory default for a setting, choosing the typed getter from the
        /// setting's declared type. Enum settings are stored as integers and come back as int, and
        /// STS_SET comes back as a bool array. Any other type throws SettingTypeException.
        /// </summary>
        internal static object GetDefaultValue(IntPtr settingHandle, STSTYPES settingType)
        {
            // The handle and the type must belong to the same setting, because the switch trusts
            // settingType and checks nothing about the handle. Every caller in this document gets
            // the type from Settings.GetSettingType on that same handle, or from a Setting that
            // did so when it was built.
            switch (settingType)
            {
                // Callers get a boxed int even for enum settings and must cast it to the enum
                // themselves, as the typed properties below do.
                case STSTYPES.STS_ENUM:
                case STSTYPES.STS_INT:
                    return Settings.GetIntegerDefault(settingHandle);
                case STSTYPES.STS_BOOL:
                    return Settings.GetBoolDefault(settingHandle);
                case STSTYPES.STS_DOUBLE:
                    return Settings.GetDoubleDefault(settingHandle);
                case STSTYPES.STS_STRING:
                    return Settings.GetStringDefault(settingHandle);
                case STSTYPES.STS_USTRING:
                    return Settings.GetUnicodeStringDefault(settingHandle);
                // STS_SET goes down the same bool-array path here and in GetDefaultArrayValue, so
                // a set and a bool array read the same way.
                case STSTYPES.STS_ARRAY_BOOL:
                case STSTYPES.STS_SET:
                    return Settings.GetBoolArrayDefault(settingHandle);
                case STSTYPES.STS_ARRAY_DOUBLE:
                    return Settings.GetDoubleArrayDefault(settingHandle);
                case STSTYPES.STS_ARRAY_INT:
                // An enum array comes back as int[], not as an array of an enum type.
                case STSTYPES.STS_ARRAY_ENUM:
                    return Settings.GetIntegerArrayDefault(settingHandle);
                // Any type not listed above, including a future STSTYPES member, reaches this
                // branch; the exception keeps the type name and leaves valueType null.
                default:
                    throw new SettingTypeException(settingType.ToString());
            }
        }

        /// <summary>
        /// Reads the default of one element. Only the three array kinds and STS_SET are accepted,
        /// so a scalar type such as STS_INT throws SettingTypeException instead of returning its
        /// whole value. The index is handed to the engine getter with no range check in this
        /// method.
        /// </summary>
        internal static object GetDefaultArrayValue(IntPtr settingHandle, STSTYPES settingType, int index)
        {
            switch (settingType)
            {
                case STSTYPES.STS_ARRAY_INT:
                case STSTYPES.STS_ARRAY_ENUM:
                    // Enum array elements come back as boxed ints, just as the whole-array path
                    // returns int[].
                    return Settings.GetIntegerArrayElementDefault(settingHandle, index);
                case STSTYPES.STS_ARRAY_BOOL:
                case STSTYPES.STS_SET:
                    // A set element is read as one bool, matching the bool-array handling of
                    // STS_SET in GetDefaultValue.
                    return Settings.GetBoolArrayElementDefault(settingHandle, index);
                case STSTYPES.STS_ARRAY_DOUBLE:
                    return Settings.GetDoubleArrayElementDefault(settingHandle, index);
                default:
                    throw new SettingTypeException(settingType.ToString());
            }
        }
        #endregion
        #region properties

        /// <summary>
        /// Reuses the type stored in the Setting when it was built, so no type lookup happens here.
        /// Setting.Default forwards to GetDefaultValue with that stored handle and type.
        /// </summary>
        public object this[Setting setting]
        {
            get
            {
                return setting.Default;
            }
        }

        /// <summary>
        /// Goes through Setting.GetElementDefault, which calls GetDefaultArrayValue with the stored
        /// type, so a scalar setting throws SettingTypeException.
        /// </summary>
        public object this[Setting setting, int index]
        {
            get
            {
                return setting.GetElementDefault(index);
            }
        }

        /// <summary>
        /// Resolves the name on every access: first to a handle, then to a type. Each read
        /// therefore costs two lookups, and holding a Setting object avoids them.
        /// </summary>
        public object this[string settingName]
        {
            get
            {
                // The handle has to exist before its type can be asked for; both are then handed
                // to the shared dispatcher.
                IntPtr handle = Settings.GetStrictSettingHandle(settingName);
                return GetDefaultValue(handle, Settings.GetSettingType(handle));
            }
        }

        /// <summary>
        /// Same two lookups as the name indexer, ending in the per-element dispatcher. For example,
        /// this["name", 2] on an int-array setting returns a boxed int for element 2.
        /// </summary>
        public object this[string settingName, int index]
        {
            get
            {
                IntPtr handle = Settings.GetStrictSettingHandle(settingName);
                return GetDefaultArrayValue(handle, Settings.GetSettingType(handle), index);
            }
        }

        /// <summary>
        /// Asks the engine for the handle's type on every access, unlike the Setting indexer, which
        /// reuses a stored type.
        /// </summary>
        public object this[IntPtr settingHandle]
        {
            get
            {
                return GetDefaultValue(settingHandle, Settings.GetSettingType(settingHandle));
            }
        }

        /// <summary>
        /// Raw-handle form of the element read; a handle of a scalar setting throws
        /// SettingTypeException.
        /// </summary>
        public object this[IntPtr settingHandle, int index]
        {
            get
            {
                return GetDefaultArrayValue(settingHandle, Settings.GetSettingType(settingHandle), index);
            }
        }

        /// <summary>
        /// The named properties from here on index Settings.handles with the index enum cast to int
        /// and call one typed getter directly. That getter must match the setting's real type,
        /// because no STSTYPES check happens on this path.
        /// </summary>
        public UInt32 TimeOut
        {
            get
            {
                // The int default is cast to UInt32. Under C#'s default unchecked context, a
                // negative value would wrap to a large number instead of throwing.
                return (UInt32)Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_TIMEOUT_TOTAL]);
            }
        }

        public bool NonGriddedTableDetection
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)index.IRV_TABLEDETECT_NONGRIDDED]);
            }
        }

        public bool ForceSingleColumn
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)index.IRV_COLUMNARRANGEMENT]);
            }
        }

        public PAGEDESCRIPTION PageDescription
        {
            get
            {
                // The cast to PAGEDESCRIPTION does not validate, so an engine value outside the
                // enum's named members comes back as a bare number. The same holds for every
                // enum-typed property below.
                return (PAGEDESCRIPTION)Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_PAGEDESCRIPTION]);
            }
        }

        public bool ImageDownsample
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)index.IDR_IMAGE_DOWNSAMPLE]);
            }
        }

        public bool PreserveOriginalImage
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)index.IDR_PRESERVE_ORIGINAL]);
            }
        }

        public bool FaxCorrection
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)index.IDR_FAXCORRECTION]);
            }
        }

        public IMG_INFO ThumbnailImageInfo
        {
            get
            {
                // Size is a field, not a property, so its members can be set in place.
                IMG_INFO res = new IMG_INFO();
                // The int is narrowed to UInt16, and width and height come from two further
                // settings, so three separate reads make up one struct.
                res.BitsPerPixel = (UInt16)Settings.GetIntegerDefault(Settings.handles[(int)index.IDR_IMAGE_BITPERPIXEL]);
                res.Size.cx = Settings.GetIntegerDefault(Settings.handles[(int)index.IDR_IMAGE_WIDTH]);
                res.Size.cy = Settings.GetIntegerDefault(Settings.handles[(int)index.IDR_IMAGE_HEIGHT]);
                return res;
            }
        }

        public UInt32 ThumbnailColor
        {
            get
            {
                return (UInt32)Settings.GetIntegerDefault(Settings.handles[(int)index.IDR_IMAGE_COLOR]);
            }
        }

        public IMG_CONVERSION BinarizationMode
        {
            get
            {
                // BinarizationMode and ConversionMode both return IMG_CONVERSION but read
                // different settings, IMG_CONVERSION_MODE here and IMG_CONVERSION_IMG_TYPE there.
                return (IMG_CONVERSION)Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_MODE]);
            }
        }

        public int Brightness
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_BRIGHTNESS]);
            }
        }

        public int Threshold
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_THRESHOLD]);
            }
        }

        public IMG_INVERT InversionMode
        {
            get
            {
                return (IMG_INVERT)Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_INVERSION]);
            }
        }

        public IMG_DESKEW DeskewMode
        {
            get
            {
                return (IMG_DESKEW)Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_DESKEW]);
            }
        }

        public int Slope
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_SLOPE]);
            }
        }

        public IMG_ROTATE RotationMode
        {
            get
            {
                return (IMG_ROTATE)Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_ROTATION]);
            }
        }

        public IMG_LINEORDER LineOrder
        {
            get
            {
                return (IMG_LINEORDER)Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_LINEORDER]);
            }
        }

        public IMG_PADDING Padding
        {
            get
            {
                return (IMG_PADDING)Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_PADDING]);
            }
        }

        public IMG_RGBORDER RGBOrder
        {
            get
            {
                return (IMG_RGBORDER)Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_RGBORDER]);
            }
        }

        public IMG_STRETCHMODE StretchMode
        {
            get
            {
                return (IMG_STRETCHMODE)Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_STRETCHMODE]);
            }
        }

        public IMG_RESENH ResolutionEnhancementMode
        {
            get
            {
                return (IMG_RESENH)Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_RESENH]);
            }
        }

        public bool Despeckle
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)index.IMG_NOISE_DESPECKLE]);
            }
        }

        public IMG_CONVERSION ConversionMode
        {
            get
            {
                // Same enum type as BinarizationMode, but a different setting; swapping the two
                // index members would silently return the other default.
                return (IMG_CONVERSION)Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_IMG_TYPE]);
            }
        }

        public IMG_DECOMP DecompositionMode
        {
            get
            {
                return (IMG_DECOMP)Settings.GetIntegerDefault(Settings.handles[(int)index.IMG_CONVERSION_IMG_COLOR_DECOMP]);
            }
        }

        public RECOGNITIONMODULE DefaultRecognitionModule
        {
            get
            {
                return (RECOGNITIONMODULE)Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_RECOGNITION_MODULE]);
            }
        }

        public CHR_FILTER DefaultFilter
        {
            get
            {
                return (CHR_FILTER)Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_FILTER]);
            }
        }

        public string TrainingFileName
        {
            get
            {
                // Uses the non-Unicode string getter, matching STS_STRING in GetDefaultValue;
                // LanguagesPlus and FilterPlus use the Unicode getter instead.
                return Settings.GetStringDefault(Settings.handles[(int)index.IRV_FILTER_TRAINING]);
            }
        }

        public RGBWeights DropoutColorWeights
        {
            get
            {
                // The three arguments are read in red, green, blue order to match the RGBWeights
                // constructor's r, g, b parameters; reordering them would swap channels.
                return new RGBWeights(
                    Settings.GetIntegerDefault(Settings.handles[(int)index.IDR_DROPOUT_COLOR_RED]),
                    Settings.GetIntegerDefault(Settings.handles[(int)index.IDR_DROPOUT_COLOR_GREEN]),
                    Settings.GetIntegerDefault(Settings.handles[(int)index.IDR_DROPOUT_COLOR_BLUE]));
            }
        }

        public RMTRADEOFF TradeOff
        {
            get
            {
                return (RMTRADEOFF)Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_RM_TRADEOFF]);
            }
        }

        public FILLINGMETHOD DefaultFillingMethod
        {
            get
            {
                return (FILLINGMETHOD)Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_RESULT_COLORING_MODE]);
            }
        }

        public bool PdfTagInfo
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)index.IMF_PDF_TAG_INFO]);
            }
        }

        public RETAINCOLOR RetainColor
        {
            get
            {
                return (RETAINCOLOR)Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_RM_RETAIN_COLOR]);
            }
        }

        public bool OMRFill
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)index.IRV_OMR_FILL]);
            }
        }

        public OMR_FRAME OMRFrame
        {
            get
            {
                return (OMR_FRAME)Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_OMR_FRAME]);
            }
        }

        public OMR_SENSE OMRSense
        {
            get
            {
                return (OMR_SENSE)Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_OMR_SENSE]);
            }
        }

        public HNR_STYLE HNRStyle
        {
            get
            {
                return (HNR_STYLE)Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_HNR_STYLE]);
            }
        }

        /// <summary>
        /// Arguments are passed in height, width, space order; this must match the HNR_BOXDATA
        /// constructor's parameter order.
        /// </summary>
        public HNR_BOXDATA HNRBoxData
        {
            get
            {
                return new HNR_BOXDATA(
                                Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_HNR_BOXHEIGHT]),
                                Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_HNR_BOXWIDTH]),
                                Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_HNR_BOXTYPE])
                    );
            }
        }

        public bool HNRSpaceInclusion
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)index.IRV_HNR_SPACEINCLUSION]);
            }
        }

        public int JPGQuality
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_IMAGEGEN_JPGQUAL]);
            }
        }

        public Double JPGGrayQualityMult
        {
            get
            {
                return Settings.GetDoubleDefault(Settings.handles[(int)index.IMF_IMAGEGEN_JPGGRAYQUALITY]);
            }
        }

        public bool JP2KQualityModeIsSlopeThrBased
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)index.IMF_IMAGEGEN_JP2KQUALITYMODE]);
            }
        }

        public bool JP2KAlternativeCfg
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)index.IMF_IMAGEGEN_JP2KALTERNATIVECFG]);
            }
        }

        public int JP2KColorSlopeThrMin
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_IMAGEGEN_JP2KCOLORSLOPETHRMIN]);
            }
        }

        public int JP2KColorSlopeThrMax
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_IMAGEGEN_JP2KCOLORSLOPETHRMAX]);
            }
        }

        public int JP2KGraySlopeThrMin
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_IMAGEGEN_JP2KGRAYSLOPETHRMIN]);
            }
        }

        public int JP2KGraySlopeThrMax
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_IMAGEGEN_JP2KGRAYSLOPETHRMAX]);
            }
        }

        public JPG_CODING_FLAGS JPGCodingFlags
        {
            get
            {
                // Because the cast does not validate, any combination of bits in the engine's int
                // passes through unchanged as JPG_CODING_FLAGS.
                return
                    (JPG_CODING_FLAGS)Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_IMAGEGEN_JPGCODING_FLAGS]);
            }
        }

        public int WMPQuality
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_IMAGEGEN_WMPQUAL]);
            }
        }

        public PDF_REC_MODE PDFRecognitionMode
        {
            get
            {
                return (PDF_REC_MODE)Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_PDFRECMODE]);
            }
        }

        public PDF_PROC_MODE PDFProcessingMode
        {
            get
            {
            return (PDF_PROC_MODE)Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_PDFPROCMODE]);
            }
        }

        public IMF_PDFENCRYPTION PDFEncryption
        {
            get
            {
                return (IMF_PDFENCRYPTION)Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_IMAGEGEN_ENCRYPTION]);
            }
        }

        public IMF_IMAGEQUALITY DTxtPDFBWImageQuality
        {
            get
            {
                return (IMF_IMAGEQUALITY)Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_IMG_PDFBWIMGQUAL]);
            }
        }

        public IMF_IMAGEQUALITY DTxtPDFColorImageQuality
        {
            get
            {
                return (IMF_IMAGEQUALITY)Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_IMG_PDFCOLORIMGQUAL]);
            }
        }

        public IMF_MRCLEVEL DTxtMRCLevel
        {
            get
            {
                return (IMF_MRCLEVEL)Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_MRCLEVEL]);
            }
        }

        public IMF_PDFCOMPATIBILITY PDFCompatibility
        {
            get
            {
                return (IMF_PDFCOMPATIBILITY)Settings.GetIntegerDefault(Settings.handles[(int)index.IMF_PDFCOMPATIBILITY]);
            }
        }

        public DocFormatter_Mode DocFormatterMode
        {
            get
            {
                // Reads from the second table, handlesPlus, indexed by indexplus rather than
                // index. The enum and the table must be paired this way, since an index value used
                // on handlesPlus, or the reverse, would select an unrelated handle.
                return (DocFormatter_Mode)Settings.GetIntegerDefault(Settings.handlesPlus[(int)indexplus.IMF_WORDOPTIONSTYLE]);
            }
        }

        public bool[] BarTypes
        {
            get
            {
                // Returns the whole bool array in one call; a single element's default can be read
                // through the handle indexer with an index.
                return Settings.GetBoolArrayDefault(Settings.handles[(int)index.IMAGE_DETECT_BARCODES]);
            }
        }

        public string UILanguage
        {
            get
            {
                return Settings.GetStringDefault(Settings.handles[(int)index.IRV_UI_LANGUAGE]);
            }
        }

        public int OCRThreadCount
        {
            get
            {
                return Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_THREADCOUNT_OCR]);
            }
        }

        public OUTPUTLEVEL OutputLevel
        {
            get
            {
                // Another handlesPlus read, so it depends on the indexplus member matching that
                // table.
                return (OUTPUTLEVEL)Settings.GetIntegerDefault(Settings.handlesPlus[(int)indexplus.IDR_OUTPUTLEVEL]);
            }
        }

        public HPAGESaveFlags HPAGESaveFlags
        {
            get
            {
                return (HPAGESaveFlags)Settings.GetIntegerDefault(Settings.handlesPlus[(int)indexplus.IDR_HPAGESAVE_FLAGS]);
            }
        }

        public bool[] Languages
        {
            get
            {
                // Languages is a bool array, while LanguagesPlus below is a Unicode string and
                // SpellLanguage is a single enum. All three language-related defaults use
                // different representations.
                return Settings.GetBoolArrayDefault(Settings.handles[(int)index.IRV_LANGUAGE]);
            }
        }

        public string LanguagesPlus
        {
            get
            {
                // Unicode string getter, matching STS_USTRING in GetDefaultValue.
                return Settings.GetUnicodeStringDefault(Settings.handles[(int)index.IRV_ADDLANGS]);
            }
        }

        public string FilterPlus
        {
            get
            {
                return Settings.GetUnicodeStringDefault(Settings.handles[(int)index.IRV_FILTER_PLUS]);
            }
        }

        public DTXTOUTPUTFORMATS DTXTFormat
        {
            get
            {
                return (DTXTOUTPUTFORMATS)Settings.GetIntegerDefault(Settings.handles[(int)index.IDR_DTXT_FORMAT]);
            }
        }

        public char RejectedSymbol
        {
            get
            {
                // The int is narrowed to a 16-bit char. For example, a default of 63 yields '?',
                // and only values from 0 to 65535 map one to one.
                return (char)Settings.GetIntegerDefault(Settings.handles[(int)index.OEM_REJECT_SYMBOL]);
            }
        }

        public char MissingSymbol
        {
            get
            {
                // Same narrowing to char as RejectedSymbol.
                return (char)Settings.GetIntegerDefault(Settings.handles[(int)index.OEM_MISSING_SYMBOL]);
            }
        }

        public bool Spell
        {
            get
            {
                return Settings.GetBoolDefault(Settings.handles[(int)index.OEM_SPELLER]);
            }
        }

        public LANGUAGES SpellLanguage
        {
            get
            {
                // The int is cast to LANGUAGES without validation, unlike the bool-array form that
                // Languages returns.
                return (LANGUAGES)Settings.GetIntegerDefault(Settings.handles[(int)index.IRV_SPELLCHECK_LANGUAGE]);
            }
        }

        public string OutputFormat
        {
            get
            {
                // A handlesPlus setting read with the non-Unicode string getter.
                return Settings.GetStringDefault(Settings.handlesPlus[(int)indexplus.IDR_OUTFORMAT]);
            }
        }
        #endregion
    }
}
