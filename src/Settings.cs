/*
 * Wraps the engine's native settings store: each Settings instance holds a session ID naming one
 * settings collection, and every instance member reaches the engine through the SID property,
 * which throws once the instance is no longer valid. A setting is addressed in one of three ways:
 * by raw handle, by dotted name resolved through GetStrictSettingHandle, or by a Setting object
 * whose SettingType lets the typed overloads reject a mismatched call before any native call.
 * Every native call returns a RECERR, and any value other than OK becomes a SettingException. The
 * typed convenience properties read and write through the static handles and handlesPlus arrays,
 * so InitHandles and InitHandlesPlus must have filled those arrays before the properties are used.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Security;

namespace OmniPageCSDK.CAPI
{
	/// <summary>
	/// Owns at most one native collection. The copy constructor creates it and Dispose deletes it.
	/// Collection 0, which Base wraps, is never deleted by this class because Dispose skips session
	/// ID 0.
	/// </summary>
	public sealed class Settings : IDisposable
	{
		/// <summary>
		/// Filled lazily by InitHandles, with one entry per settingNames element at the same index.
		/// It stays null until then, so any property that indexes it throws NullReferenceException
		/// if used first.
		/// </summary>
		internal static IntPtr[] handles = null;
		/// <summary>
		/// Same scheme as handles, but for settingNamesPlus, and filled by InitHandlesPlus.
		/// OutputLevel, HPAGESaveFlags, OutputFormat and DocFormatterMode read from it, so they
		/// need that call rather than InitHandles.
		/// </summary>
		internal static IntPtr[] handlesPlus = null;

		#region SettingsCollectionHandling
		/// <summary>
		/// Becomes false after Dispose or Invalidate. SID checks it, so from then on every instance
		/// member that goes through SID throws ObjectDisposedException instead of calling the
		/// engine with a stale session ID.
		/// </summary>
		private bool valid;
		/// <summary>
		/// Each member's numeric value indexes both settingNames and handles, so this enum and the
		/// name array must stay in the same order and have the same length. For example, Padding is
		/// 19 and settingNames[19] is the padding name. Inserting a member without inserting its
		/// name at the same position would shift every later property onto the wrong setting.
		/// </summary>
		internal enum Handles: int{
			TimeOut = 0, 
			NonGriddedTableDetection, 
			ForceSingleColumn, 
			PageDescription, 
			ImageDownsample, 
			PreserveOriginalImage, 
			FaxCorrection, 
			ThumbnailImageInfoBPP, 
			ThumbnailImageInfoX, 
			ThumbnailImageInfoY, 
			ThumbnailColor, 
			/// <summary>
			/// Index 11, which pairs with the Binarization.SecondaryMode name. ConversionMode, at
			/// index 24, pairs with Binarization.PrimaryMode instead.
			/// </summary>
			BinarizationMode, 
			Brightness, 
			Threshold, 
			InversionMode, 
			DeskewMode, 
			Slope, 
			RotationMode, 
			LineOrder, 
			Padding,
			RGBOrder, 
			StretchMode, 
			ResolutionEnhancementMode, 
			Despeckle, 
			ConversionMode, 
			DecompositionMode, 
			DefaultRecognitionModule,
			DropoutColorRed, 
			DropoutColorGreen, 
			DropoutColorBlue, 
			RMTradeOff, 
			DefaultFillingMethod, 
			RetainColor,
			OMRFill,
			OMRFrame,
			OMRSense,
			/// <summary>
			/// Index 36, which pairs with the HNR.Database name in settingNames.
			/// </summary>
			HNRStyle,
			HNRBoxHeight,
			HNRBoxSpace,
			HNRBoxWidth,
			HNRSpaces,
			JPGQuality,
			BarTypes,
			UILanguage,
			PDFTagInfo,
			DefaultFilter,
			TrainingFileName,
			Languages,
			LanguagesPlus,
			FilterPlus,
			DTXTFormat,
			RejectedSymbol,
			MissingSymbol,
			Spell,
			SpellLanguage,
			JPGGrayQualityMult,
			JP2KQualityModeIsSlopeThrBased,
			JP2KAlternativeCfg,
			JP2KColorSlopeThrMin,
			JP2KColorSlopeThrMax,
			JP2KGraySlopeThrMin,
			JP2KGraySlopeThrMax,
			JPGCodingFlags,
			OCRThreadCount,
			WMPQuality,
			/// <summary>
			/// Spelled as it stands. The PDFRecognitionMode property indexes with this member.
			/// </summary>
			PDFRecognitionMode,
			PDFProcessingMode,
			ImfPDFEncryption,
			DTxtPDFBWQuality,
			DTxtPDFColorQuality,
			DTxtMRCLevel,
			/// <summary>
			/// Last member, value 71, so settingNames must hold exactly 72 names for the final
			/// property to find its handle.
			/// </summary>
			PDFCompatibility,
		}

		/// <summary>
		/// Indexes settingNamesPlus and handlesPlus under the same same-order rule as Handles,
		/// running from OutputLevel at 0 to DocFormatterMode at 3.
		/// </summary>
		internal enum HandlesPlus: int{
			OutputLevel = 0,
			TextFormat,
			HPAGESaveFlags,
			DocFormatterMode,
		}
		/// <summary>
		/// Engine setting names in Handles order. InitHandles resolves each one to a handle once,
		/// so the typed properties skip a name lookup on every access.
		/// </summary>
		internal static readonly string[] settingNames = new string[]
			{
				"Kernel.TimeOut", 
				"Kernel.Decomp.EnableNonGrid", 
				"Kernel.Decomp.ForceSingleColumn", 
				"Kernel.Decomp.PageDesc", 
				"Kernel.Img.ViewDownsample",
				"Kernel.Img.KeepOriginalImage", 
				"Kernel.Img.FaxCorrectionEnabled", 
				"Kernel.Img.Thumbnail.BitsPerPixel", 
				"Kernel.Img.Thumbnail.Size.X",
				"Kernel.Img.Thumbnail.Size.Y", 
				"Kernel.Img.Thumbnail.Color", 
				"Kernel.Img.Binarization.SecondaryMode",
				"Kernel.Img.Binarization.Brightness", 
				"Kernel.Img.Binarization.Threshold", 
				"Kernel.Img.Invert", 
				"Kernel.Img.Deskew.Mode", 
				"Kernel.Img.Deskew.Slope", 
				"Kernel.Img.Rotation", 
				"Kernel.Img.LineOrder", 
				"Kernel.Img.Padding",
				"Kernel.Img.RGBOrder",
				"Kernel.Img.StretchMode", 
				"Kernel.Img.ResolutionEnhancement", 
				"Kernel.Img.DespeckleMode", 
				"Kernel.Img.Binarization.PrimaryMode", 
				"Kernel.Decomp.Method", 
				"Kernel.OcrMgr.DefaultRecognitionModule", 
				"Kernel.Img.DropoutColor.Red", 
				"Kernel.Img.DropoutColor.Green", 
				"Kernel.Img.DropoutColor.Blue", 
				"Kernel.OcrMgr.TradeOff", 
				"Kernel.OcrMgr.DefaultFillingMethod", 
				"Kernel.OcrMgr.RetainColor",
				"Kernel.Ocr.OMR.Fill", 
				"Kernel.Ocr.OMR.Frame", 
				"Kernel.Ocr.OMR.Sense", 
				"Kernel.Ocr.HNR.Database", 
				"Kernel.Ocr.HNR.box_height", 
				"Kernel.Ocr.HNR.box_space", 
				"Kernel.Ocr.HNR.box_width", 
				"Kernel.Ocr.HNR.Spaces", 
				"Kernel.Imf.JPG.Quality",
				"Kernel.OcrMgr.BarTypes",
				"Global.UILanguage",
				"Kernel.Imf.PDF.UseTagInfo",
				"Kernel.Chr.DefaultFilter",
				"Kernel.OcrMgr.Training.FileName",
				"Kernel.Languages",
				"Kernel.Chr.LanguagesPlus",
				"Kernel.Chr.FilterPlus",
				"Kernel.DTXT.DirectTxtFormat",
				"Kernel.Chr.Rejected",
				"Kernel.Chr.Missing",
				"Kernel.OcrMgr.Spell.SpellEnabled",
				"Kernel.OcrMgr.Spell.SpellLang",
				"Kernel.Imf.JPG.GrayQualityMult",
				"Kernel.Imf.JP2K.QualityModeIsSlopeThrBased",
				"Kernel.Imf.JP2K.AlternativeCfg",
				"Kernel.Imf.JP2K.ColorSlopeThrMin",
				"Kernel.Imf.JP2K.ColorSlopeThrMax",
				"Kernel.Imf.JP2K.GraySlopeThrMin",
				"Kernel.Imf.JP2K.GraySlopeThrMax",
				"Kernel.Imf.JPG.JPGCodingFlags",
				"Kernel.RPP.RecThreadCount",
				"Kernel.Imf.WMP.Quality",
				"Kernel.OcrMgr.PDF.RecognitionMode",
				"Kernel.OcrMgr.PDF.ProcessingMode",
				"Kernel.Imf.PDF.PDFSecurity.Type",
				"Kernel.DTxt.PDF.BWQuality",
				"Kernel.DTxt.PDF.ColorQuality",
				"Kernel.DTxt.PDF.UseMRC",
				"Kernel.Imf.PDF.Compatibility",
			};

		/// <summary>
		/// Names for the four HandlesPlus members, in the same order. InitHandlesPlus resolves them
		/// into handlesPlus.
		/// </summary>
		internal static readonly string[] settingNamesPlus = new string[]
			{
				"APIPlus.Output.OutputLevel",
				"APIPlus.Output.TextFormat",
				"APIPlus.HPAGE.SaveFlags",
				"Formatter.df.mode",
			};
			

		/// <summary>
		/// Reads the flag directly, so unlike SID it never throws after disposal and can be used to
		/// test an instance before touching it.
		/// </summary>
		public bool Valid
		{
			[SecuritySafeCritical]
			get
			{
				return valid;
			}
		}

		private int sessionID;
		/// <summary>
		/// The single gate through which every instance method reaches the engine. Reading it on an
		/// invalid instance throws, which turns use after Dispose or Invalidate into an
		/// ObjectDisposedException.
		/// </summary>
		public int SID
		{
			[SecuritySafeCritical]
			get
			{
				if (valid == false)
				{
					throw new ObjectDisposedException("Invalid settings collection exception");
				}
				return sessionID;
			}
		}

		/// <summary>
		/// Wraps collection 0 through the private parameterless constructor. The static constructor
		/// creates it once, and all users of Base and of the static UILanguage property share it.
		/// </summary>
		private static Settings baseSettings;
		/// <summary>
		/// The shared DefaultValues instance returned by Default. It is built once, alongside Base.
		/// </summary>
		private static DefaultValues defaultValues;
		/// <summary>
		/// Runs before the first access to any static member, so Base and Default are never null
		/// when read.
		/// </summary>
		[SecuritySafeCritical]
		static Settings()
		{
			baseSettings = new Settings();
			defaultValues = new DefaultValues();
		}

		/// <summary>
		/// Calling Dispose on this object does nothing, because its session ID is 0. Collection 0
		/// therefore stays usable for the whole process.
		/// </summary>
		public static Settings Base
		{
			[SecuritySafeCritical]
			get
			{
				return baseSettings;
			}
		}

		public static DefaultValues Default
		{
			[SecuritySafeCritical]
			get
			{
				return defaultValues;
			}
		}

		/// <summary>
		/// Asks the engine for a new collection seeded from the given one and takes ownership of
		/// it. A null argument throws NullReferenceException at settings.valid, and an invalid one
		/// throws ObjectDisposedException before any native call.
		/// </summary>
		[SecuritySafeCritical]
		public Settings(Settings settings)
		{
			if (settings.valid == false)
			{
				throw new ObjectDisposedException("Invalid settings collection exception");
			}
			// Passes the source's raw session ID. The source's validity was already checked on the
			// line above, so SID is not read again here.
			sessionID = RecAPI.kRecCreateSettingsCollection(settings.sessionID);
			// A return of -1 means no collection could be created, and
			// NoMoreSettingCollectionException is thrown.
			if (sessionID == -1)
			{
				throw new NoMoreSettingCollectionException();
			}
			// Set only after a session ID was obtained. A constructor that throws therefore leaves
			// valid false, and the finalizer's Dispose on that object skips the delete.
			valid = true;
		}

		/// <summary>
		/// Same as new Settings(this). The result is an independent collection, and the caller owns
		/// it and must Dispose it.
		/// </summary>
		[SecuritySafeCritical]
		public Settings Create()
		{
			return new Settings(this);
		}

		/// <summary>
		/// Used only by the static constructor. Session ID 0 exempts the instance from deletion in
		/// Dispose.
		/// </summary>
		[SecuritySafeCritical]
		private Settings()
		{
			sessionID = 0;
			valid = true;
		}

		/// <summary>
		/// Wraps an existing ID without creating anything, and sets valid without asking the engine
		/// whether the ID exists.
		/// </summary>
		[SecuritySafeCritical]
		private Settings(int sid)
		{
			sessionID = sid;
			valid = true;
		}

		/// <summary>
		/// Nothing is copied. Disposing the returned wrapper deletes collection sid when sid is not
		/// 0, so two wrappers of one ID share one collection, and whichever is disposed first
		/// deletes it for both.
		/// </summary>
		[SecuritySafeCritical]
		public static Settings Assign(int sid)
		{
			return new Settings(sid);
		}

		/// <summary>
		/// No session ID is passed, so the outcome does not depend on which collection the caller
		/// holds. wholeSubtree chooses kRecSettingDeleteSubtree over kRecSettingDelete.
		/// </summary>
		[SecuritySafeCritical]
		public static void DeleteSetting(IntPtr settingHandle, bool wholeSubtree)
		{
			ArgTypes.RECERR ret;
			if (wholeSubtree)
			{
				ret = RecAPI.kRecSettingDeleteSubtree(settingHandle);
			} 
			else 
			{
				ret = RecAPI.kRecSettingDelete(settingHandle);
			}
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// The name is resolved with GetStrictSettingHandle, so an unknown name throws
		/// NoSettingException before any delete is attempted. This overload deletes only the single
		/// setting, never its subtree.
		/// </summary>
		[SecuritySafeCritical]
		public static void DeleteSetting(string name)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingDelete(GetStrictSettingHandle(name));
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Passes setting.Handle as is, without checking its type. This overload never deletes a
		/// subtree.
		/// </summary>
		[SecuritySafeCritical]
		public static void DeleteSetting(Setting setting)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingDelete(setting.Handle);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public static void DeleteSetting(string name, bool wholeSubtree)
		{
			ArgTypes.RECERR ret;
			// Resolved before the branch, so an unknown name fails the same way whichever delete
			// would have run.
			IntPtr handle = GetStrictSettingHandle(name);
			if (wholeSubtree)
			{
				ret = RecAPI.kRecSettingDeleteSubtree(handle);
			}
			else
			{
				ret = RecAPI.kRecSettingDelete(handle);
			}
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Setting-based twin of the name overload above, minus the name lookup.
		/// </summary>
		[SecuritySafeCritical]
		public static void DeleteSetting(Setting setting, bool wholeSubtree)
		{
			ArgTypes.RECERR ret;
			if (wholeSubtree)
			{
				ret = RecAPI.kRecSettingDeleteSubtree(setting.Handle);
			}
			else
			{
				ret = RecAPI.kRecSettingDelete(setting.Handle);
			}
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}


		/// <summary>
		/// SuppressFinalize runs only after Dispose(true) returns. If the native delete throws, the
		/// finalizer stays scheduled, but valid is already false by then, so its later
		/// Dispose(false) does nothing.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Deletes the native collection at most once. valid is cleared before the native call, so
		/// a second call, or the finalizer after a failed delete, finds valid false and returns.
		/// Instances with session ID 0 are skipped entirely.
		/// </summary>
		[SecuritySafeCritical]
		void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if(valid == true && sessionID != 0)
			{
				// Note disposing has been done.
				valid = false;
				// If the result is not OK, the throw comes after valid is already false, so the
				// instance counts as disposed even though the engine reported a failure.
				ArgTypes.RECERR ret = RecAPI.kRecDeleteSettingsCollection(sessionID);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return;
			}
		}

		// This destructor will run only if the Dispose method 
		// does not get called.
		~Settings()      
		{
			// Reached only when Dispose was never called, or when it threw before
			// SuppressFinalize.
			Dispose(false);
		}

		/// <summary>
		/// Copies the value of one setting, or of its whole subtree when wholeSubtree is true, from
		/// collection srcSID into dstSID. Every other Copy, CopyTo and CopyFrom overload ends up
		/// here.
		/// </summary>
		[SecuritySafeCritical]
		public static void Copy(IntPtr handle, int srcSID, int dstSID, bool wholeSubtree)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingCopyValues(handle, srcSID, dstSID, wholeSubtree);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public static void Copy(string name, Settings src, Settings dst, bool wholeSubtree)
		{
			// Arguments are evaluated left to right: the name first, then src.SID, then dst.SID.
			// An unknown name therefore reports NoSettingException even when one of the
			// collections is also disposed.
			Copy(GetStrictSettingHandle(name), src.SID, dst.SID, wholeSubtree);
		}

		[SecuritySafeCritical]
		public static void Copy(Setting setting, Settings src, Settings dst, bool wholeSubtree)
		{
			// No type check is made on the Setting, because copying does not depend on the value's
			// type.
			Copy(setting.Handle, src.SID, dst.SID, wholeSubtree);
		}

		/// <summary>
		/// Without wholeSubtree, only the single named setting is copied and its children keep
		/// their values in dst.
		/// </summary>
		[SecuritySafeCritical]
		public static void Copy(string name, Settings src, Settings dst)
		{
			Copy(GetStrictSettingHandle(name), src.SID, dst.SID, false);
		}

		[SecuritySafeCritical]
		public static void Copy(Setting setting, Settings src, Settings dst)
		{
			Copy(setting.Handle, src.SID, dst.SID, false);
		}

		/// <summary>
		/// This instance is the source, so this is equivalent to Copy(name, this, dst,
		/// wholeSubtree).
		/// </summary>
		[SecuritySafeCritical]
		public void CopyTo(string name, Settings dst, bool wholeSubtree)
		{
			Copy(GetStrictSettingHandle(name), SID, dst.SID, wholeSubtree);
		}

		[SecuritySafeCritical]
		public void CopyTo(Setting setting, Settings dst, bool wholeSubtree)
		{
			Copy(setting.Handle, SID, dst.SID, wholeSubtree);
		}

		/// <summary>
		/// This instance is the destination, so src's value overwrites the one held here.
		/// </summary>
		[SecuritySafeCritical]
		public void CopyFrom(string name, Settings src, bool wholeSubtree)
		{
			Copy(GetStrictSettingHandle(name), src.SID, SID, wholeSubtree);
		}

		[SecuritySafeCritical]
		public void CopyFrom(Setting setting, Settings src, bool wholeSubtree)
		{
			Copy(setting.Handle, src.SID, SID, wholeSubtree);
		}

		/// <summary>
		/// Resets the value of one setting, or of its subtree, in collection sid. The instance
		/// overloads below pass their own SID, so a disposed instance throws before any reset.
		/// </summary>
		[SecuritySafeCritical]
		public static void SetToDefault(int sid, IntPtr handle, bool wholeSubtree)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetToDefault(sid, handle, wholeSubtree);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetToDefault(string name, bool wholeSubtree)
		{
			// SID is read before the name is resolved, so a disposed instance reports
			// ObjectDisposedException ahead of an unknown name.
			SetToDefault(SID, GetStrictSettingHandle(name), wholeSubtree);
		}

		[SecuritySafeCritical]
		public void SetToDefault(Setting setting, bool wholeSubtree)
		{
			SetToDefault(SID, setting.Handle, wholeSubtree);
		}

		/// <summary>
		/// Non-subtree form: only the named setting is reset, never its children.
		/// </summary>
		[SecuritySafeCritical]
		public void SetToDefault(string name)
		{
			SetToDefault(SID, GetStrictSettingHandle(name), false);
		}

		[SecuritySafeCritical]
		public void SetToDefault(Setting setting)
		{
			SetToDefault(SID, setting.Handle, false);
		}

		/// <summary>
		/// Resets this whole collection with one kRecSetDefaults call instead of per-setting
		/// SetToDefault calls.
		/// </summary>
		[SecuritySafeCritical]
		public void SetKernelToDefault()
		{
			ArgTypes.RECERR ret = RecAPI.kRecSetDefaults(SID);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Scanner counterpart of SetKernelToDefault, using kRecSetScanDefaults on this collection.
		/// </summary>
		[SecuritySafeCritical]
		public void ScannerSetToDefault()
		{
			ArgTypes.RECERR ret = RecAPI.kRecSetScanDefaults(SID);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Loads values from fileName into this collection. Any engine failure, including one
		/// reading the file, surfaces as SettingException carrying the engine's code.
		/// </summary>
		[SecuritySafeCritical]
		public void Load(string fileName)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingLoad(SID, fileName);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// The most general form: saveAll and append pass through unchanged. Every instance Save
		/// overload makes the same native call with its own SID.
		/// </summary>
		[SecuritySafeCritical]
		public static void Save(string fileName, int sid, IntPtr settingHandle, bool saveAll, bool append)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSave(sid, settingHandle, fileName, saveAll, append);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void Save(string fileName, string name, bool saveAll, bool append)
		{
			// Argument order differs between this wrapper and the native call: the native call
			// takes the session and handle before fileName.
			ArgTypes.RECERR ret = RecAPI.kRecSettingSave(SID, GetStrictSettingHandle(name), fileName, saveAll, append);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void Save(string fileName, Setting setting, bool saveAll, bool append)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSave(SID, setting.Handle, fileName, saveAll, append);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// append is fixed to false here, and saveAll is passed through.
		/// </summary>
		[SecuritySafeCritical]
		public void Save(string fileName, string settingName, bool saveAll)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSave(SID, GetStrictSettingHandle(settingName), fileName, saveAll, false);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void Save(string fileName, Setting setting, bool saveAll)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSave(SID, setting.Handle, fileName, saveAll, false);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// saveAll and append are both false, so this is the plainest save of one named setting.
		/// </summary>
		[SecuritySafeCritical]
		public void Save(string fileName, string settingName)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSave(SID, GetStrictSettingHandle(settingName), fileName, false, false);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void Save(string fileName, Setting setting)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSave(SID, setting.Handle, fileName, false, false);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void Save(string fileName)
		{
			// Passes IntPtr.Zero as the setting handle in place of a resolved one, with saveAll
			// and append both false.
			ArgTypes.RECERR ret = RecAPI.kRecSettingSave(SID, IntPtr.Zero, fileName, false, false);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void ScannerSetBySettings()
		{
			// A single native call for this collection. Any result other than OK throws, and no
			// values are changed on the managed side.
			ArgTypes.RECERR ret = RecAPI.kRecSetScanParamsBySettings(SID);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Creates a setting named newName from an existing one. GetOriginal goes the other way,
		/// mapping a clone back to its source's name.
		/// </summary>
		[SecuritySafeCritical]
		public static void Clone(IntPtr settingHandle, string newName)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingClone
				(settingHandle, newName);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public static void Clone(string oldName, string newName)
		{
			// The old name is resolved strictly, so a missing source throws NoSettingException
			// before the engine is asked to clone.
			ArgTypes.RECERR ret = RecAPI.kRecSettingClone
				(GetStrictSettingHandle(oldName), newName);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public static void Clone(Setting setting, string newName)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingClone
				(setting.Handle, newName);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Two native steps: kRecSettingGetCloneOrigin yields the source handle, then
		/// GetSettingName turns it into a name. Either step can throw SettingException.
		/// </summary>
		[SecuritySafeCritical]
		public static string GetOriginal(IntPtr cloneSettingHandle)
		{
			IntPtr originalHandle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetCloneOrigin
				(cloneSettingHandle, out originalHandle);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return GetSettingName(originalHandle);
		}

		/// <summary>
		/// The clone name is resolved strictly first, so an unknown name throws NoSettingException
		/// instead of reaching kRecSettingGetCloneOrigin.
		/// </summary>
		[SecuritySafeCritical]
		public static string GetOriginal(string cloneName)
		{
			IntPtr originalHandle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetCloneOrigin
				(GetStrictSettingHandle(cloneName), out originalHandle);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return GetSettingName(originalHandle);
		}

		[SecuritySafeCritical]
		public static string GetOriginal(Setting cloneSetting)
		{
			IntPtr originalHandle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetCloneOrigin
				(cloneSetting.Handle, out originalHandle);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return GetSettingName(originalHandle);
		}

		/// <summary>
		/// Reference equality is checked first, so any instance equals itself, valid or not, and
		/// two nulls are equal. Distinct instances are equal only when both are valid and share a
		/// session ID. For example, Assign(5) twice gives two equal wrappers, but after one is
		/// disposed the two no longer compare equal.
		/// </summary>
		[SecuritySafeCritical]
		public static bool operator ==(Settings left, Settings right)
		{
			if ((Object)left == (Object)right)
			{
				return true;
			}
			// Casting to Object forces a reference comparison. Comparing the Settings operands
			// directly would call this operator again and never return.
			if ((Object)left == null || (Object)right == null)
			{
				return false;
			}
			return (left.sessionID == right.sessionID && left.valid && right.valid);
		}

		[SecuritySafeCritical]
		public static bool operator !=(Settings left, Settings right)
		{
			// Defined as the negation of ==, so the validity rule above applies to inequality too.
			return !(left == right);
		} 

		/// <summary>
		/// Any argument that is not a Settings, including null, is unequal. Otherwise the rules of
		/// == decide.
		/// </summary>
		public override bool Equals(Object obj)
		{
			if (obj is Settings)
				return this == (Settings)obj;
			else
				return false;
		}

		public bool Equals(Settings other)
		{
			return (this == other);
		}

		/// <summary>
		/// Equal instances always share a session ID, so hashing on it agrees with ==. The hash
		/// does not change when the instance becomes invalid.
		/// </summary>
		public override int GetHashCode()
		{
			return sessionID;
		}

		/// <summary>
		/// Reads the raw fields rather than SID, so it never throws, even after disposal.
		/// </summary>
		public override string ToString()
		{
			return ("Settings SID = " + sessionID + ", Valid = " + valid);
		}
		#endregion SettingsCollectionHandling

		#region SettingsHandling
		/// <summary>
		/// Looks up the name from the store root (IntPtr.Zero). The hasSetting result is dropped,
		/// so unlike GetStrictSettingHandle the returned handle is not confirmed to name an
		/// existing setting.
		/// </summary>
		[SecuritySafeCritical]
		public static IntPtr GetSettingHandle(string settingName)
		{
			IntPtr handle;
			bool hasSetting;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetHandle
				(IntPtr.Zero, settingName, out handle, out hasSetting);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return handle;
		}

		/// <summary>
		/// Same lookup, but hands hasSetting back so the caller decides what a missing setting
		/// means.
		/// </summary>
		[SecuritySafeCritical]
		public static IntPtr GetSettingHandle(string settingName, out bool hasSetting)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetHandle
				(IntPtr.Zero, settingName, out handle, out hasSetting);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return handle;
		}

		/// <summary>
		/// Used by every name-based member. A failing native call throws SettingException, and a
		/// successful lookup that finds no setting throws NoSettingException, so callers never
		/// receive a handle for a missing name.
		/// </summary>
		[SecuritySafeCritical]
		internal static IntPtr GetStrictSettingHandle(string settingName)
		{
			IntPtr handle;
			bool hasSetting;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetHandle
				(IntPtr.Zero, settingName, out handle, out hasSetting);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			if (hasSetting == false)
			{
				throw new NoSettingException();
			}
			return handle;
		}

		/// <summary>
		/// Resolves settingName relative to rootHandle instead of the store root. hasSetting is
		/// dropped, as in the root-level overload.
		/// </summary>
		[SecuritySafeCritical]
		public static IntPtr GetSettingHandle(IntPtr rootHandle, string settingName)
		{
			IntPtr handle;
			bool hasSetting;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetHandle
				(rootHandle, settingName, out handle, out hasSetting);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return handle;
		}

		[SecuritySafeCritical]
		public static IntPtr GetSettingHandle(IntPtr rootHandle, string settingName, out bool hasSetting)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetHandle
				(rootHandle, settingName, out handle, out hasSetting);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return handle;
		}

		/// <summary>
		/// Converts a handle back to its dotted name. GetOriginal and the string form of
		/// GetChildren rely on it.
		/// </summary>
		[SecuritySafeCritical]
		public static string GetSettingName(IntPtr settingHandle)
		{
			string settingName;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetName
				(settingHandle, out settingName);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return settingName;
		}

		/// <summary>
		/// The handle and name indexers call this before every access and pick the GetValue or
		/// SetValue branch from the type it returns.
		/// </summary>
		[SecuritySafeCritical]
		public static ArgTypes.STSTYPES GetSettingType(IntPtr settingHandle)
		{
			ArgTypes.STSTYPES settingType;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetType(settingHandle, out settingType);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return settingType;
		}

		[SecuritySafeCritical]
		public static ArgTypes.STSTYPES GetSettingType(string settingName)
		{
			ArgTypes.STSTYPES settingType;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetType
				(GetStrictSettingHandle(settingName), out settingType);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return settingType;
		}

		/// <summary>
		/// Returns the Setting's own SettingType without a native call.
		/// </summary>
		[SecuritySafeCritical]
		public static ArgTypes.STSTYPES GetSettingType(Setting setting)
		{
			return setting.SettingType;
		}

		/// <summary>
		/// Asks the engine whether the handle refers to a setting. A native failure throws instead
		/// of yielding false.
		/// </summary>
		[SecuritySafeCritical]
		public static bool IsSetting(IntPtr settingHandle)
		{
			bool isValid;
			ArgTypes.RECERR ret = RecAPI.kRecSettingHasSetting(settingHandle, out isValid);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return isValid;
		}

		/// <summary>
		/// Resolution is strict, so an unknown name throws NoSettingException before
		/// kRecSettingHasSetting runs. For a missing name this overload throws rather than
		/// returning false.
		/// </summary>
		[SecuritySafeCritical]
		public static bool IsSetting(string settingName)
		{
			bool isValid;
			ArgTypes.RECERR ret = RecAPI.kRecSettingHasSetting
				(GetStrictSettingHandle(settingName), out isValid);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return isValid;
		}

		[SecuritySafeCritical]
		public static bool IsSetting(Setting setting)
		{
			bool isValid;
			ArgTypes.RECERR ret = RecAPI.kRecSettingHasSetting(setting.Handle, out isValid);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return isValid;
		}

		/// <summary>
		/// Tests the flags in whichFlags through the engine and returns the engine's answer.
		/// </summary>
		[SecuritySafeCritical]
		public static bool IsFlagSet(IntPtr settingHandle, ArgTypes.STSFLAGS whichFlags)
		{
			bool isFlagSet;
			ArgTypes.RECERR ret = RecAPI.kRecSettingIsFlagSet(settingHandle, whichFlags, out isFlagSet);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return isFlagSet;
		}

		/// <summary>
		/// Name form: the name is resolved strictly before the flag test.
		/// </summary>
		[SecuritySafeCritical]
		public static bool IsFlagSet(string settingName, ArgTypes.STSFLAGS whichFlags)
		{
			bool isFlagSet;
			ArgTypes.RECERR ret = RecAPI.kRecSettingIsFlagSet
				(GetStrictSettingHandle(settingName), whichFlags, out isFlagSet);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return isFlagSet;
		}

		[SecuritySafeCritical]
		public static bool IsFlagSet(Setting setting, ArgTypes.STSFLAGS whichFlags)
		{
			bool isFlagSet;
			ArgTypes.RECERR ret = RecAPI.kRecSettingIsFlagSet
				(setting.Handle, whichFlags, out isFlagSet);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return isFlagSet;
		}

		#region SubTree
		/// <summary>
		/// Walks children by asking kRecSettingGetNextChild for the child after previous, starting
		/// from IntPtr.Zero and stopping at the first IntPtr.Zero child. With children A then B,
		/// the calls are (h, 0) giving A, (h, A) giving B, and (h, B) giving zero, so the result is
		/// [A, B]. A setting with no children yields an empty array.
		/// </summary>
		[SecuritySafeCritical]
		public static IntPtr[] GetChildren(IntPtr settingHandle)
		{
			List<IntPtr> children = new List<IntPtr>();
			ArgTypes.RECERR ret;
			IntPtr previous = IntPtr.Zero;
			IntPtr child;
			while (true)
			{
				ret = RecAPI.kRecSettingGetNextChild(settingHandle, previous, out child);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				else if (child == IntPtr.Zero)
				{
					break;
				}
				children.Add(child);
				// Feeding the last child back in is what advances the walk. Without it, every call
				// would return the first child again.
				previous = child;
			}
			return children.ToArray();
		}

		/// <summary>
		/// Same walk, but each child handle is turned into a name with GetSettingName, which costs
		/// one extra native call per child.
		/// </summary>
		[SecuritySafeCritical]
		public static string[] GetChildren(string settingName)
		{
			List<string>  children = new List<string>();
			ArgTypes.RECERR ret;
			IntPtr handle = GetStrictSettingHandle(settingName);
			IntPtr previous = IntPtr.Zero;
			IntPtr child;
			while (true)
			{
				ret = RecAPI.kRecSettingGetNextChild(handle, previous, out child);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				else if (child == IntPtr.Zero)
				{
					break;
				}
				children.Add(GetSettingName(child));
				previous = child;
			}
			return children.ToArray();
		}

		/// <summary>
		/// Same walk, wrapping each child with GetSetting, which adds a native type query per
		/// child.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting[] GetChildren(Setting setting)
		{
			List<Setting> children = new List<Setting>();
			ArgTypes.RECERR ret;
			IntPtr handle = setting.Handle;
			IntPtr previous = IntPtr.Zero;
			IntPtr child;
			while (true)
			{
				ret = RecAPI.kRecSettingGetNextChild(handle, previous, out child);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				else if (child == IntPtr.Zero)
				{
					break;
				}
				children.Add(GetSetting(child));
				previous = child;
			}
			return children.ToArray();
		}

		/// <summary>
		/// Passes SID, so it reads from this collection and throws once this instance is invalid.
		/// </summary>
		[SecuritySafeCritical]
		public string GetSymbolic(IntPtr settingHandle)
		{
			string symbolic;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetSymbolic(SID, settingHandle, out symbolic);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return symbolic;
		}

		[SecuritySafeCritical]
		public string GetSymbolic(string settingName)
		{
			// Resolves the name strictly, then defers to the handle overload.
			return GetSymbolic(GetStrictSettingHandle(settingName));
		}

		[SecuritySafeCritical]
		public string GetSymbolic(Setting setting)
		{
			return GetSymbolic(setting.Handle);
		}

		/// <summary>
		/// Sizes the result from kRecSettingGetNumberOfEnumElements, then fills element i's id and
		/// val fields in place through out parameters, one native call per element. A count of 0
		/// gives an empty array and no further calls.
		/// </summary>
		[SecuritySafeCritical]
		public static ArgTypes.SEnumTypeElement[] GetEnumValues(IntPtr settingHandle)
		{
			int numberOfElements;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetNumberOfEnumElements(settingHandle, out numberOfElements);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			ArgTypes.SEnumTypeElement[] elements = new ArgTypes.SEnumTypeElement[numberOfElements];
			for (int i = 0; i < numberOfElements; ++i)
			{
				// The out arguments point straight into the array slots, so no temporary struct is
				// built per element.
				ret = RecAPI.kRecSettingGetEnumElement
					(settingHandle, i, out elements[i].id, out elements[i].val);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
			return elements;
		}

		[SecuritySafeCritical]
		public static ArgTypes.SEnumTypeElement[] GetEnumValues(string settingName)
		{
			return GetEnumValues(GetStrictSettingHandle(settingName));
		}

		[SecuritySafeCritical]
		public static ArgTypes.SEnumTypeElement[] GetEnumValues(Setting setting)
		{
			return GetEnumValues(setting.Handle);
		}

		/// <summary>
		/// Resets only the element at index in this collection. The index goes to the engine
		/// unchecked.
		/// </summary>
		[SecuritySafeCritical]
		public void SetArrayElementToDefault(IntPtr settingHandle, int index)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetArrayToDefaultAt(SID, settingHandle, index);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetArrayElementToDefault(string settingName, int index)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetArrayToDefaultAt
				(SID, GetStrictSettingHandle(settingName), index);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetArrayElementToDefault(Setting setting, int index)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetArrayToDefaultAt(SID, setting.Handle, index);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}
		#endregion SubTree
		#endregion SettingsHandling

		#region Setting
		/// <summary>
		/// Returns the engine's element count for an array setting. SetIntegerArray and
		/// SetBoolArray check against the same native count before writing a whole array.
		/// </summary>
		[SecuritySafeCritical]
		public static int GetArrayLength(IntPtr settingHandle)
		{
			int length;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetSizeOfArray(settingHandle, out length);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return length;
		}

		[SecuritySafeCritical]
		public static int GetArrayLength(string settingName)
		{
			int length;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetSizeOfArray(GetStrictSettingHandle(settingName), out length);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return length;
		}

		[SecuritySafeCritical]
		public static int GetArrayLength(Setting setting)
		{
			int length;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetSizeOfArray(setting.Handle, out length);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return length;
		}

		/// <summary>
		/// Queries the type once and passes it into the Setting. That type is what the Setting
		/// overloads compare before each native call.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting GetSetting(IntPtr settingHandle)
		{
			return new Setting(settingHandle, GetSettingType(settingHandle));
		}

		[SecuritySafeCritical]
		public static Setting GetSetting(string settingName)
		{
			// Strict resolution: an unknown name throws before any type query.
			IntPtr settingHandle = GetStrictSettingHandle(settingName);
			return new Setting(settingHandle, GetSettingType(settingHandle));
		}
		#endregion Setting


		#region IO
		/// <summary>
		/// Marks the instance unusable without deleting its collection. Dispose and the finalizer
		/// then skip the delete because valid is false, so the collection outlives this wrapper.
		/// </summary>
		[SecuritySafeCritical]
		public void Invalidate()
		{
			valid = false;
		}

		// int IO
		[SecuritySafeCritical]
		public void SetInteger(IntPtr settingHandle, int value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetInt(SID, settingHandle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Booleans are stored through the int API as 1 or 0.
		/// </summary>
		[SecuritySafeCritical]
		public void SetBool(IntPtr settingHandle, bool value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetInt(SID, settingHandle, value?1:0);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetInteger(string settingName, int value)
		{
			// Resolved strictly, so a misspelled name fails with NoSettingException instead of
			// writing to a null handle.
			IntPtr handle = GetStrictSettingHandle(settingName); 
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetInt(SID, handle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetBool(string settingName, bool value)
		{
			IntPtr handle = GetStrictSettingHandle(settingName);
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetInt(SID, handle, value?1:0);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Only STS_INT passes the check. An STS_ENUM Setting is rejected here, even though the
		/// handle and name overloads, and SetValue, write enums through the same native call.
		/// </summary>
		[SecuritySafeCritical]
		public void SetInteger(Setting setting, int value)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_INT)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(int).ToString());
			}
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetInt(SID, setting.Handle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Only STS_BOOL passes. The value still travels as 1 or 0 through kRecSettingSetInt.
		/// </summary>
		[SecuritySafeCritical]
		public void SetBool(Setting setting, bool value)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_BOOL)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool).ToString());
			}
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetInt(SID, setting.Handle, value?1:0);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public int GetInteger(IntPtr settingHandle)
		{
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetInt(SID, settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		/// <summary>
		/// Any nonzero int counts as true, so a stored 2 reads back as true.
		/// </summary>
		[SecuritySafeCritical]
		public bool GetBool(IntPtr settingHandle)
		{
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetInt(SID, settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		[SecuritySafeCritical]
		public int GetInteger(string settingName)
		{
			int value;
			IntPtr settingHandle = GetStrictSettingHandle(settingName);
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetInt(SID, settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public bool GetBool(string settingName)
		{
			int value;
			IntPtr settingHandle = GetStrictSettingHandle(settingName);
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetInt(SID, settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		/// <summary>
		/// The type check runs before the native call, so a wrongly typed Setting throws
		/// SettingTypeException without contacting the engine.
		/// </summary>
		[SecuritySafeCritical]
		public int GetInteger(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_INT)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(int).ToString());
			}
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetInt(SID, setting.Handle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public bool GetBool(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_BOOL)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool).ToString());
			}
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetInt(SID, setting.Handle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		/// <summary>
		/// Takes no session ID, so the result does not depend on any collection or on whether this
		/// class has been disposed.
		/// </summary>
		[SecuritySafeCritical]
		public static int GetIntegerDefault(IntPtr settingHandle)
		{
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntDefault(settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		/// <summary>
		/// Same nonzero-is-true rule as GetBool, applied to the default.
		/// </summary>
		[SecuritySafeCritical]
		public static bool GetBoolDefault(IntPtr settingHandle)
		{
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntDefault(settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		[SecuritySafeCritical]
		public static int GetIntegerDefault(string settingName)
		{
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntDefault
				(GetStrictSettingHandle(settingName), out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static bool GetBoolDefault(string settingName)
		{
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntDefault
				(GetStrictSettingHandle(settingName), out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		/// <summary>
		/// Like the instance getters, this rejects an STS_ENUM Setting, because only STS_INT
		/// passes.
		/// </summary>
		[SecuritySafeCritical]
		public static int GetIntegerDefault(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_INT)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(int).ToString());
			}
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntDefault(setting.Handle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static bool GetBoolDefault(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_BOOL)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool).ToString());
			}
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntDefault(setting.Handle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}
		/// <summary>
		/// Enums are created through kRecSettingCreateInt with STS_ENUM and the element list. This
		/// overload nests the new setting under root.Handle.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateEnum(Setting root, string settingName, ArgTypes.STSFLAGS flags, int defaultValue, ArgTypes.SEnumTypeElement[] elements)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateInt
				(out handle, ArgTypes.STSTYPES.STS_ENUM, root.Handle, settingName, flags, defaultValue, elements);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			// The returned Setting is built from the handle alone, unlike GetSetting, which also
			// supplies the queried type.
			return new Setting(handle);
		}

		/// <summary>
		/// Same as the overload above, but passes IntPtr.Zero in place of a root handle.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateEnum(string settingName, ArgTypes.STSFLAGS flags, int defaultValue, ArgTypes.SEnumTypeElement[] elements)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateInt
				(out handle, ArgTypes.STSTYPES.STS_ENUM, IntPtr.Zero, settingName, flags, defaultValue, elements);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		/// <summary>
		/// Passes null for the element list.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateInteger(Setting root, string settingName, ArgTypes.STSFLAGS flags, int defaultValue)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateInt
				(out handle, ArgTypes.STSTYPES.STS_INT, root.Handle, settingName, flags, defaultValue, null);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		[SecuritySafeCritical]
		public static Setting CreateInteger(string settingName, ArgTypes.STSFLAGS flags, int defaultValue)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateInt
				(out handle, ArgTypes.STSTYPES.STS_INT, IntPtr.Zero, settingName, flags, defaultValue, null);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		/// <summary>
		/// The default is stored as 1 or 0 through the int creator, with type STS_BOOL.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateBool(Setting root, string settingName, ArgTypes.STSFLAGS flags, bool defaultValue)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateInt
				(out handle, ArgTypes.STSTYPES.STS_BOOL, root.Handle, settingName, flags, defaultValue?1:0, null);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		[SecuritySafeCritical]
		public static Setting CreateBool(string settingName, ArgTypes.STSFLAGS flags, bool defaultValue)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateInt
				(out handle, ArgTypes.STSTYPES.STS_BOOL, IntPtr.Zero, settingName, flags, defaultValue?1:0, null);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		// double IO
		[SecuritySafeCritical]
		public void SetDouble(IntPtr settingHandle, double value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetDouble(SID, settingHandle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetDouble(string settingName, double value)
		{
			IntPtr handle = GetStrictSettingHandle(settingName); 
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetDouble(SID, handle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Only STS_DOUBLE passes. An int Setting cannot be written with a double here, whereas
		/// SetValue would truncate the double for it.
		/// </summary>
		[SecuritySafeCritical]
		public void SetDouble(Setting setting, double value)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_DOUBLE)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(double).ToString());
			}
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetDouble(SID, setting.Handle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public double GetDouble(IntPtr settingHandle)
		{
			double value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDouble(SID, settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public double GetDouble(string settingName)
		{
			double value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDouble
				(SID, GetStrictSettingHandle(settingName), out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public double GetDouble(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_DOUBLE)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(double).ToString());
			}
			double value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDouble(SID, setting.Handle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		/// <summary>
		/// Reads the built-in default without a session ID, as the int and bool default getters do.
		/// </summary>
		[SecuritySafeCritical]
		public static double GetDoubleDefault(IntPtr settingHandle)
		{
			double value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleDefault(settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static double GetDoubleDefault(string settingName)
		{
			double value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleDefault
				(GetStrictSettingHandle(settingName), out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static double GetDoubleDefault(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_DOUBLE)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(double).ToString());
			}
			double value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleDefault(setting.Handle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		/// <summary>
		/// Creates a double setting under root.Handle with the given flags and default.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateDouble(Setting root, string settingName, ArgTypes.STSFLAGS flags, double defaultValue)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateDouble
				(out handle, root.Handle, settingName, flags, defaultValue);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		[SecuritySafeCritical]
		public static Setting CreateDouble(string settingName, ArgTypes.STSFLAGS flags, double defaultValue)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateDouble
				(out handle, IntPtr.Zero, settingName, flags, defaultValue);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		// string IO
		[SecuritySafeCritical]
		public void SetString(IntPtr settingHandle, string value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetString(SID, settingHandle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetString(string settingName, string value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetString(SID, GetStrictSettingHandle(settingName), value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetString(Setting setting, string value)
		{
			// Only STS_STRING passes, so a unicode setting wrapped in a Setting is rejected here.
			if (setting.SettingType != ArgTypes.STSTYPES.STS_STRING)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(string).ToString());
			}
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetString(SID, setting.Handle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Passes SID, so the value read is this collection's and not the default.
		/// </summary>
		[SecuritySafeCritical]
		public string GetString(IntPtr settingHandle)
		{
			string value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetString(SID, settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public string GetString(string settingName)
		{
			string value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetString
				(SID, GetStrictSettingHandle(settingName), out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public string GetString(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_STRING)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(string).ToString());
			}
			string value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetString(SID, setting.Handle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static string GetStringDefault(IntPtr settingHandle)
		{
			string value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetStringDefault(settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static string GetStringDefault(string settingName)
		{
			string value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetStringDefault
				(GetStrictSettingHandle(settingName), out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static string GetStringDefault(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_STRING)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(string).ToString());
			}
			string value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetStringDefault(setting.Handle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		/// <summary>
		/// Creates a narrow-string setting under root.Handle. The overload without root uses
		/// IntPtr.Zero.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateString(Setting root, string settingName, ArgTypes.STSFLAGS flags, string defaultValue)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateString
				(out handle, root.Handle, settingName, flags, defaultValue);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		[SecuritySafeCritical]
		public static Setting CreateString(string settingName, ArgTypes.STSFLAGS flags, string defaultValue)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateString
				(out handle, IntPtr.Zero, settingName, flags, defaultValue);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		// unicode string IO
		[SecuritySafeCritical]
		public void SetUnicodeString(IntPtr settingHandle, string value)
		{
			// Uses the U variant of the native string calls. Both narrow and unicode strings
			// surface as System.String on the managed side.
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetUString(SID, settingHandle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetUnicodeString(string settingName, string value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetUString
				(SID, GetStrictSettingHandle(settingName), value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetUnicodeString(Setting setting, string value)
		{
			// Only STS_USTRING is accepted, so an STS_STRING Setting must go through SetString.
			if (setting.SettingType != ArgTypes.STSTYPES.STS_USTRING)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(string).ToString());
			}
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetUString(SID, setting.Handle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public string GetUnicodeString(IntPtr settingHandle)
		{
			string value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetUString(SID, settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public string GetUnicodeString(string settingName)
		{
			string value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetUString
				(SID, GetStrictSettingHandle(settingName), out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public string GetUnicodeString(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_USTRING)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(string).ToString());
			}
			string value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetUString(SID, setting.Handle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		/// <summary>
		/// Unicode counterpart of GetStringDefault, with no session ID involved.
		/// </summary>
		[SecuritySafeCritical]
		public static string GetUnicodeStringDefault(IntPtr settingHandle)
		{
			string value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetUStringDefault(settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static string GetUnicodeStringDefault(string settingName)
		{
			string value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetUStringDefault
				(GetStrictSettingHandle(settingName), out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static string GetUnicodeStringDefault(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_USTRING)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(string).ToString());
			}
			string value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetUStringDefault(setting.Handle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		/// <summary>
		/// Creates an STS_USTRING setting through kRecSettingCreateUString.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateUnicodeString(Setting root, string settingName, ArgTypes.STSFLAGS flags, string defaultValue)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateUString
				(out handle, root.Handle, settingName, flags, defaultValue);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		[SecuritySafeCritical]
		public static Setting CreateUnicodeString(string settingName, ArgTypes.STSFLAGS flags, string defaultValue)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateUString
				(out handle, IntPtr.Zero, settingName, flags, defaultValue);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		// int array IO
		[SecuritySafeCritical]
		public void SetIntegerArray(IntPtr settingHandle, int[] value)
		{
			int length;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetSizeOfArray(settingHandle, out length);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			// An exact match is required, so neither a shorter nor a longer array is accepted.
			if (length != value.Length)
			{
				throw new IncorrectArrayLengthException();
			}
			ret = RecAPI.kRecSettingSetIntArray(SID, settingHandle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Applies the same length rule as SetIntegerArray, then maps each bool to 1 or 0, so
		/// [true, false, true] is written as [1, 0, 1].
		/// </summary>
		[SecuritySafeCritical]
		public void SetBoolArray(IntPtr settingHandle, bool[] value)
		{
			int length;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetSizeOfArray(settingHandle, out length);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			if (length != value.Length)
			{
				throw new IncorrectArrayLengthException();
			}
			// Sized from the checked length, which equals value.Length at this point, so the loop
			// cannot run past either array.
			int[] intarray = new int[length];
			for (int i = 0; i < length; ++i)
			{
				intarray[i] = value[i] ? 1 : 0;
			}
			ret = RecAPI.kRecSettingSetIntArray(SID, settingHandle, intarray);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// STS_SET values use the same int-array storage as bool arrays, so this just forwards.
		/// </summary>
		[SecuritySafeCritical]
		public void SetSet(IntPtr settingHandle, bool[] value)
		{
			SetBoolArray(settingHandle, value);
		}

		[SecuritySafeCritical]
		public void SetIntegerArray(string settingName, int[] value)
		{
			SetIntegerArray(GetStrictSettingHandle(settingName), value);
		}

		[SecuritySafeCritical]
		public void SetBoolArray(string settingName, bool[] value)
		{
			SetBoolArray(GetStrictSettingHandle(settingName), value);
		}

		[SecuritySafeCritical]
		public void SetSet(string settingName, bool[] value)
		{
			SetBoolArray(GetStrictSettingHandle(settingName), value);
		}

		/// <summary>
		/// Checks for STS_ARRAY_INT, then defers to the handle overload, so the length rule still
		/// applies.
		/// </summary>
		[SecuritySafeCritical]
		public void SetIntegerArray(Setting setting, int[] value)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_INT)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(int[]).ToString());
			}
			SetIntegerArray(setting.Handle, value);
		}

		/// <summary>
		/// Both STS_ARRAY_BOOL and STS_SET pass, because both store 0/1 ints and share
		/// SetBoolArray.
		/// </summary>
		[SecuritySafeCritical]
		public void SetBoolArray(Setting setting, bool[] value)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_BOOL
				&& setting.SettingType != ArgTypes.STSTYPES.STS_SET)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool[]).ToString());
			}
			SetBoolArray(setting.Handle, value);
		}

		[SecuritySafeCritical]
		public void SetSet(Setting setting, bool[] value)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_BOOL
				&& setting.SettingType != ArgTypes.STSTYPES.STS_SET)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool[]).ToString());
			}
			SetBoolArray(setting.Handle, value);
		}

		/// <summary>
		/// Writes a single element without the whole-array length check. The index goes to the
		/// engine as given.
		/// </summary>
		[SecuritySafeCritical]
		public void SetIntegerArrayElement(IntPtr settingHandle, int index, int value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetIntArrayAt(SID, settingHandle, index, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetBoolArrayElement(IntPtr settingHandle, int index, bool value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetIntArrayAt(SID, settingHandle, index, value ? 1 : 0);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Identical to SetBoolArrayElement: a set member is written as 1 or 0 at its index.
		/// </summary>
		[SecuritySafeCritical]
		public void SetSetElement(IntPtr settingHandle, int index, bool value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetIntArrayAt(SID, settingHandle, index, value ? 1 : 0);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetIntegerArrayElement(string settingName, int index, int value)
		{
			// The name is resolved inline inside the call, so its failure throws before the native
			// write.
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetIntArrayAt
				(SID, GetStrictSettingHandle(settingName), index, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetBoolArrayElement(string settingName, int index, bool value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetIntArrayAt
				(SID, GetStrictSettingHandle(settingName), index, value ? 1 : 0);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetSetElement(string settingName, int index, bool value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetIntArrayAt
				(SID, GetStrictSettingHandle(settingName), index, value ? 1 : 0);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// The type check accepts only STS_ARRAY_INT, so an STS_ARRAY_ENUM Setting is rejected even
		/// though SetArrayElementValue writes enum arrays through this same native call.
		/// </summary>
		[SecuritySafeCritical]
		public void SetIntegerArrayElement(Setting setting, int index, int value)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_INT)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(int[]).ToString());
			}
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetIntArrayAt(SID, setting.Handle, index, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetBoolArrayElement(Setting setting, int index, bool value)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_BOOL
				&& setting.SettingType != ArgTypes.STSTYPES.STS_SET)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool[]).ToString());
			}
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetIntArrayAt
				(SID, setting.Handle, index, value ? 1 : 0);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetSetElement(Setting setting, int index, bool value)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_BOOL
				&& setting.SettingType != ArgTypes.STSTYPES.STS_SET)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool[]).ToString());
			}
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetIntArrayAt
				(SID, setting.Handle, index, value ? 1 : 0);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// The engine allocates and returns the array, so its length follows the setting rather
		/// than any caller expectation.
		/// </summary>
		[SecuritySafeCritical]
		public int[] GetIntegerArray(IntPtr settingHandle)
		{
			int[] value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArray(SID, settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		/// <summary>
		/// Reads the int array and maps each nonzero element to true, so [1, 0, 3] becomes [true,
		/// false, true].
		/// </summary>
		[SecuritySafeCritical]
		public bool[] GetBoolArray(IntPtr settingHandle)
		{
			int[] value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArray(SID, settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			// A fresh array is built, so changing the returned bool[] does not write back to the
			// collection.
			bool[] boolvalue = new bool[value.Length];
			for (int i = 0; i < value.Length; ++i)
			{
				boolvalue[i] = value[i] != 0;
			}
			return boolvalue;
		}

		/// <summary>
		/// Forwards to GetBoolArray, because sets and bool arrays are stored alike.
		/// </summary>
		[SecuritySafeCritical]
		public bool[] GetSet(IntPtr settingHandle)
		{
			return GetBoolArray(settingHandle);
		}

		[SecuritySafeCritical]
		public int[] GetIntegerArray(string settingName)
		{
			return GetIntegerArray
				(GetStrictSettingHandle(settingName));
		}

		[SecuritySafeCritical]
		public bool[] GetBoolArray(string settingName)
		{
			return GetBoolArray
				(GetStrictSettingHandle(settingName));
		}

		[SecuritySafeCritical]
		public bool[] GetSet(string settingName)
		{
			return GetBoolArray
				(GetStrictSettingHandle(settingName));
		}

		/// <summary>
		/// Checks for STS_ARRAY_INT and then defers to the handle overload.
		/// </summary>
		[SecuritySafeCritical]
		public int[] GetIntegerArray(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_INT)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(int[]).ToString());
			}
			return GetIntegerArray(setting.Handle);
		}

		[SecuritySafeCritical]
		public bool[] GetBoolArray(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_BOOL
				&& setting.SettingType != ArgTypes.STSTYPES.STS_SET)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool[]).ToString());
			}
			return GetBoolArray(setting.Handle);
		}

		[SecuritySafeCritical]
		public bool[] GetSet(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_BOOL
				&& setting.SettingType != ArgTypes.STSTYPES.STS_SET)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool[]).ToString());
			}
			return GetBoolArray(setting.Handle);
		}

		/// <summary>
		/// Reads one element in this collection. The index is not range-checked here.
		/// </summary>
		[SecuritySafeCritical]
		public int GetIntegerArrayElement(IntPtr settingHandle, int index)
		{
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayAt(SID, settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		/// <summary>
		/// Same nonzero-is-true mapping as GetBoolArray, but for one element.
		/// </summary>
		[SecuritySafeCritical]
		public bool GetBoolArrayElement(IntPtr settingHandle, int index)
		{
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayAt(SID, settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		[SecuritySafeCritical]
		public bool GetSetElement(IntPtr settingHandle, int index)
		{
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayAt(SID, settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		[SecuritySafeCritical]
		public int GetIntegerArrayElement(string settingName, int index)
		{
			int value;
			IntPtr settingHandle = GetStrictSettingHandle(settingName);
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayAt(SID, settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public bool GetBoolArrayElement(string settingName, int index)
		{
			int value;
			IntPtr settingHandle = GetStrictSettingHandle(settingName);
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayAt(SID, settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		[SecuritySafeCritical]
		public bool GetSetElement(string settingName, int index)
		{
			int value;
			IntPtr settingHandle = GetStrictSettingHandle(settingName);
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayAt(SID, settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		[SecuritySafeCritical]
		public int GetIntegerArrayElement(Setting setting, int index)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_INT)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(int[]).ToString());
			}
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayAt(SID, setting.Handle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public bool GetBoolArrayElement(Setting setting, int index)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_BOOL
				&& setting.SettingType != ArgTypes.STSTYPES.STS_SET)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool[]).ToString());
			}
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayAt(SID, setting.Handle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		[SecuritySafeCritical]
		public bool GetSetElement(Setting setting, int index)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_BOOL
				&& setting.SettingType != ArgTypes.STSTYPES.STS_SET)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool[]).ToString());
			}
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayAt(SID, setting.Handle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		/// <summary>
		/// Returns the built-in default array without a session ID.
		/// </summary>
		[SecuritySafeCritical]
		public static int[] GetIntegerArrayDefault(IntPtr settingHandle)
		{
			int[] value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayDefault(settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		/// <summary>
		/// Converts the default ints to bools with the nonzero-is-true rule.
		/// </summary>
		[SecuritySafeCritical]
		public static bool[] GetBoolArrayDefault(IntPtr settingHandle)
		{
			int[] intvalue;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayDefault(settingHandle, out intvalue);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			bool[] boolvalue = new bool[intvalue.Length];
			for (int i = 0; i < intvalue.Length; ++i)
			{
				boolvalue[i] = intvalue[i] != 0;
			}
			return boolvalue;
		}

		/// <summary>
		/// Performs the same conversion as GetBoolArrayDefault, written out rather than forwarded.
		/// The string and Setting overloads forward to GetBoolArrayDefault instead.
		/// </summary>
		[SecuritySafeCritical]
		public static bool[] GetSetDefault(IntPtr settingHandle)
		{
			int[] intvalue;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayDefault(settingHandle, out intvalue);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			bool[] boolvalue = new bool[intvalue.Length];
			for (int i = 0; i < intvalue.Length; ++i)
			{
				boolvalue[i] = intvalue[i] != 0;
			}
			return boolvalue;
		}

		[SecuritySafeCritical]
		public static int[] GetIntegerArrayDefault(string settingName)
		{
			return GetIntegerArrayDefault(GetStrictSettingHandle(settingName));
		}

		[SecuritySafeCritical]
		public static bool[] GetBoolArrayDefault(string settingName)
		{
			return GetBoolArrayDefault(GetStrictSettingHandle(settingName));
		}

		[SecuritySafeCritical]
		public static bool[] GetSetDefault(string settingName)
		{
			return GetBoolArrayDefault(GetStrictSettingHandle(settingName));
		}

		[SecuritySafeCritical]
		public static int[] GetIntegerArrayDefault(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_INT)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(int[]).ToString());
			}
			return GetIntegerArrayDefault(setting.Handle);
		}

		[SecuritySafeCritical]
		public static bool[] GetBoolArrayDefault(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_BOOL
				&& setting.SettingType != ArgTypes.STSTYPES.STS_SET)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool[]).ToString());
			}
			return GetBoolArrayDefault(setting.Handle);
		}

		[SecuritySafeCritical]
		public static bool[] GetSetDefault(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_BOOL
				&& setting.SettingType != ArgTypes.STSTYPES.STS_SET)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool[]).ToString());
			}
			return GetBoolArrayDefault(setting.Handle);
		}

		/// <summary>
		/// Reads one default element by index, without a session ID.
		/// </summary>
		[SecuritySafeCritical]
		public static int GetIntegerArrayElementDefault(IntPtr settingHandle, int index)
		{
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayDefaultAt(settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static bool GetBoolArrayElementDefault(IntPtr settingHandle, int index)
		{
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayDefaultAt(settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		[SecuritySafeCritical]
		public static bool GetSetElementDefault(IntPtr settingHandle, int index)
		{
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayDefaultAt(settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		[SecuritySafeCritical]
		public static int GetIntegerArrayElementDefault(string settingName, int index)
		{
			int value;
			IntPtr settingHandle = GetStrictSettingHandle(settingName);
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayDefaultAt(settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static bool GetBoolArrayElementDefault(string settingName, int index)
		{
			int value;
			IntPtr settingHandle = GetStrictSettingHandle(settingName);
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayDefaultAt(settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		[SecuritySafeCritical]
		public static bool GetSetElementDefault(string settingName, int index)
		{
			int value;
			IntPtr settingHandle = GetStrictSettingHandle(settingName);
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayDefaultAt(settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		[SecuritySafeCritical]
		public static int GetIntegerArrayElementDefault(Setting setting, int index)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_INT)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(int[]).ToString());
			}
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayDefaultAt
				(setting.Handle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static bool GetBoolArrayElementDefault(Setting setting, int index)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_BOOL
				&& setting.SettingType != ArgTypes.STSTYPES.STS_SET)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool[]).ToString());
			}
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayDefaultAt
				(setting.Handle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		[SecuritySafeCritical]
		public static bool GetSetElementDefault(Setting setting, int index)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_BOOL
				&& setting.SettingType != ArgTypes.STSTYPES.STS_SET)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(bool[]).ToString());
			}
			int value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetIntArrayDefaultAt
				(setting.Handle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value != 0;
		}

		/// <summary>
		/// defaultValues goes to the engine as given. No element list is passed, because a plain
		/// int array needs none.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateIntegerArray(Setting root, string settingName, ArgTypes.STSFLAGS flags, int[] defaultValues)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateIntArray
				(out handle, ArgTypes.STSTYPES.STS_ARRAY_INT, root.Handle, settingName, flags, defaultValues, null);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		[SecuritySafeCritical]
		public static Setting CreateIntegerArray(string settingName, ArgTypes.STSFLAGS flags, int[] defaultValues)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateIntArray
				(out handle, ArgTypes.STSTYPES.STS_ARRAY_INT, IntPtr.Zero, settingName, flags, defaultValues, null);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		/// <summary>
		/// Converts the defaults to 1 or 0 ints first, because creation goes through the int-array
		/// creator. A null defaultValues throws NullReferenceException at defaultValues.Length
		/// before any native call.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateBoolArray(Setting root, string settingName, ArgTypes.STSFLAGS flags, bool[] defaultValues)
		{
			IntPtr handle;
			ArgTypes.RECERR ret;
			int[] intarray = new int[defaultValues.Length];
			for (int i = 0; i < defaultValues.Length; ++i)
			{
				intarray[i] = defaultValues[i] ? 1 : 0;
			}
			ret = RecAPI.kRecSettingCreateIntArray
				(out handle, ArgTypes.STSTYPES.STS_ARRAY_BOOL, root.Handle, settingName, flags, intarray, null);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		/// <summary>
		/// Built like CreateBoolArray but typed STS_SET, and it also passes the elements list,
		/// which CreateBoolArray leaves null.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateSet(Setting root, string settingName, ArgTypes.STSFLAGS flags, bool[] defaultValues, ArgTypes.SEnumTypeElement[] elements)
		{
			IntPtr handle;
			ArgTypes.RECERR ret;
			int[] intarray = new int[defaultValues.Length];
			for (int i = 0; i < defaultValues.Length; ++i)
			{
				intarray[i] = defaultValues[i] ? 1 : 0;
			}
			ret = RecAPI.kRecSettingCreateIntArray
				(out handle, ArgTypes.STSTYPES.STS_SET, root.Handle, settingName, flags, intarray, elements);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		[SecuritySafeCritical]
		public static Setting CreateSet(string settingName, ArgTypes.STSFLAGS flags, bool[] defaultValues, ArgTypes.SEnumTypeElement[] elements)
		{
			IntPtr handle;
			ArgTypes.RECERR ret;
			int[] intarray = new int[defaultValues.Length];
			for (int i = 0; i < defaultValues.Length; ++i)
			{
				intarray[i] = defaultValues[i] ? 1 : 0;
			}
			ret = RecAPI.kRecSettingCreateIntArray
				(out handle, ArgTypes.STSTYPES.STS_SET, IntPtr.Zero, settingName, flags, intarray, elements);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}
		/// <summary>
		/// Root-less form of CreateBoolArray, passing IntPtr.Zero as the parent.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateBoolArray(string settingName, ArgTypes.STSFLAGS flags, bool[] defaultValues)
		{
			IntPtr handle;
			ArgTypes.RECERR ret;
			int[] intarray = new int[defaultValues.Length];
			for (int i = 0; i < defaultValues.Length; ++i)
			{
				intarray[i] = defaultValues[i] ? 1 : 0;
			}
			ret = RecAPI.kRecSettingCreateIntArray
				(out handle, ArgTypes.STSTYPES.STS_ARRAY_BOOL, IntPtr.Zero, settingName, flags, intarray, null);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		/// <summary>
		/// Int defaults plus an element list, typed STS_ARRAY_ENUM, through the same int-array
		/// creator.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateEnumArray(Setting root, string settingName, ArgTypes.STSFLAGS flags, int[] defaultValues, ArgTypes.SEnumTypeElement[] elements)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateIntArray
				(out handle, ArgTypes.STSTYPES.STS_ARRAY_ENUM, root.Handle, settingName, flags, defaultValues, elements);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		[SecuritySafeCritical]
		public static Setting CreateEnumArray(string settingName, ArgTypes.STSFLAGS flags, int[] defaultValues, ArgTypes.SEnumTypeElement[] elements)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateIntArray
				(out handle, ArgTypes.STSTYPES.STS_ARRAY_ENUM, IntPtr.Zero, settingName, flags, defaultValues, elements);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		// double array IO
		[SecuritySafeCritical]
		public void SetDoubleArray(IntPtr settingHandle, double[] value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetDoubleArray(SID, settingHandle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetDoubleArray(string settingName, double[] value)
		{
			IntPtr handle = GetStrictSettingHandle(settingName); 
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetDoubleArray(SID, handle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetDoubleArray(Setting setting, double[] value)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_DOUBLE)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(double[]).ToString());
			}
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetDoubleArray(SID, setting.Handle, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// Writes one double element at index in this collection.
		/// </summary>
		[SecuritySafeCritical]
		public void SetDoubleArrayElement(IntPtr settingHandle, int index, double value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetDoubleArrayAt(SID, settingHandle, index, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetDoubleArrayElement(string settingName, int index, double value)
		{
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetDoubleArrayAt
				(SID, GetStrictSettingHandle(settingName), index, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		[SecuritySafeCritical]
		public void SetDoubleArrayElement(Setting setting, int index, double value)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_DOUBLE)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(double[]).ToString());
			}
			ArgTypes.RECERR ret = RecAPI.kRecSettingSetDoubleArrayAt(SID, setting.Handle, index, value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
		}

		/// <summary>
		/// The engine returns the array, so its length is the setting's own.
		/// </summary>
		[SecuritySafeCritical]
		public double[] GetDoubleArray(IntPtr settingHandle)
		{
			double[] value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleArray(SID, settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public double[] GetDoubleArray(string settingName)
		{
			return GetDoubleArray(GetStrictSettingHandle(settingName));
		}

		/// <summary>
		/// Only STS_ARRAY_DOUBLE passes. Unlike the other Setting array getters, this one calls the
		/// native function directly rather than the handle overload.
		/// </summary>
		[SecuritySafeCritical]
		public double[] GetDoubleArray(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_DOUBLE)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(double[]).ToString());
			}
			double[] value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleArray(SID, setting.Handle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public double GetDoubleArrayElement(IntPtr settingHandle, int index)
		{
			double value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleArrayAt(SID, settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public double GetDoubleArrayElement(string settingName, int index)
		{
			double value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleArrayAt
				(SID, GetStrictSettingHandle(settingName), index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public double GetDoubleArrayElement(Setting setting, int index)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_DOUBLE)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(double[]).ToString());
			}
			double value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleArrayAt(SID, setting.Handle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static double[] GetDoubleArrayDefault(IntPtr settingHandle)
		{
			double[] value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleArrayDefault(settingHandle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static double[] GetDoubleArrayDefault(string settingName)
		{
			double[] value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleArrayDefault
				(GetStrictSettingHandle(settingName), out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static double[] GetDoubleArrayDefault(Setting setting)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_DOUBLE)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(double[]).ToString());
			}
			double[] value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleArrayDefault(setting.Handle, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		/// <summary>
		/// Reads one default element by index, without a session ID.
		/// </summary>
		[SecuritySafeCritical]
		public static double GetDoubleArrayElementDefault(IntPtr settingHandle, int index)
		{
			double value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleArrayDefaultAt(settingHandle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static double GetDoubleArrayElementDefault(string settingName, int index)
		{
			double value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleArrayDefaultAt
				(GetStrictSettingHandle(settingName), index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		[SecuritySafeCritical]
		public static double GetDoubleArrayElementDefault(Setting setting, int index)
		{
			if (setting.SettingType != ArgTypes.STSTYPES.STS_ARRAY_DOUBLE)
			{
				throw new SettingTypeException(setting.SettingType.ToString(), typeof(double[]).ToString());
			}
			double value;
			ArgTypes.RECERR ret = RecAPI.kRecSettingGetDoubleArrayDefaultAt(setting.Handle, index, out value);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return value;
		}

		/// <summary>
		/// Creates a double-array setting under root.Handle with the given defaults.
		/// </summary>
		[SecuritySafeCritical]
		public static Setting CreateDoubleArray(Setting root, string settingName, ArgTypes.STSFLAGS flags, double[] defaultValues)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateDoubleArray
				(out handle, root.Handle, settingName, flags, defaultValues);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		[SecuritySafeCritical]
		public static Setting CreateDoubleArray(string settingName, ArgTypes.STSFLAGS flags, double[] defaultValues)
		{
			IntPtr handle;
			ArgTypes.RECERR ret = RecAPI.kRecSettingCreateDoubleArray
				(out handle, IntPtr.Zero, settingName, flags, defaultValues);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return new Setting(handle);
		}

		/// <summary>
		/// Backs the object indexers. It picks the native setter from the setting's type and
		/// converts the boxed value, so callers can pass a bool, int, enum or double for scalars
		/// and the matching arrays for array settings. Any other runtime type throws
		/// SettingTypeException naming both types. A null value throws NullReferenceException at
		/// value.GetType().
		/// </summary>
		[SecuritySafeCritical]
		internal void SetValue(IntPtr settingHandle, ArgTypes.STSTYPES type, Object value)
		{
			switch (type)
			{
				case ArgTypes.STSTYPES.STS_BOOL:
					// A bool is taken as is. An int or enum counts as true when nonzero, and so
					// does a double, so 0.5 sets true.
					if (value is bool)
						SetBool(settingHandle, (bool)value);
					else if (value is int || value.GetType().GetTypeInfo().IsEnum == true)
						SetBool(settingHandle, ((int)value != 0));
					else if (value is double)
						SetBool(settingHandle, ((double)value) != 0);
					else
						throw new SettingTypeException(type.ToString(), value.GetType().ToString());
					break;
				case ArgTypes.STSTYPES.STS_INT:
				case ArgTypes.STSTYPES.STS_ENUM:
					// A boxed enum is unboxed straight to int, which the runtime allows only for
					// int-based enums. A double is truncated toward zero, so 2.9 stores 2 and -2.9
					// stores -2. true stores 1.
					if (value is int || value.GetType().GetTypeInfo().IsEnum == true)
						SetInteger(settingHandle, (int)value);
					else if (value is bool)
						SetInteger(settingHandle, ((bool)value)?1:0);
					else if (value is double)
						SetInteger(settingHandle, (int)(double)value);
					else
						throw new SettingTypeException(type.ToString(), value.GetType().ToString());
					break;
				case ArgTypes.STSTYPES.STS_DOUBLE:
					// Ints and enums widen to double exactly, and true becomes 1.0.
					if (value is double)
						SetDouble(settingHandle, (double)value);
					else if (value is int || value.GetType().GetTypeInfo().IsEnum == true)
						SetDouble(settingHandle, (double)((int)value));
					else if (value is bool)
						SetDouble(settingHandle, (((bool)value)?1:0));
					else
						throw new SettingTypeException(type.ToString(), value.GetType().ToString());
					break;
				case ArgTypes.STSTYPES.STS_STRING:
					// Strings get no conversion: anything other than a string is rejected.
					if (value is string)
						SetString(settingHandle, (string)value);
					else
						throw new SettingTypeException(type.ToString(), value.GetType().ToString());
					break;
				case ArgTypes.STSTYPES.STS_USTRING:
					if (value is string)
						SetUnicodeString(settingHandle, (string)value);
					else
						throw new SettingTypeException(type.ToString(), value.GetType().ToString());
					break;
				case ArgTypes.STSTYPES.STS_ARRAY_INT:
				case ArgTypes.STSTYPES.STS_ARRAY_ENUM:
					// An enum array is cast to int[] directly, which relies on the runtime
					// treating an int-based enum array as int[]. Bools become 1 or 0 and doubles
					// are truncated, so [1.9, -0.5] becomes [1, 0]. Every branch ends in
					// SetIntegerArray, so the length rule applies.
					if (value is int[] || (value.GetType().IsArray == true
						&& value.GetType().GetElementType().GetTypeInfo().IsEnum == true))
						SetIntegerArray(settingHandle, (int[])value);
					else if (value is bool[])
					{
						bool[] boolvalue = (bool[])value;
						int[] intvalue = new int[boolvalue.Length];
						for (int i = 0; i < intvalue.Length; ++i)
						{
							intvalue[i] = boolvalue[i]?1:0;
						}
						SetIntegerArray(settingHandle, intvalue);
					}
					else if (value is double[])
					{
						double[] doublevalue = (double[])value;
						int[] intvalue = new int[doublevalue.Length];
						for (int i = 0; i < intvalue.Length; ++i)
						{
							intvalue[i] = (int)doublevalue[i];
						}
						SetIntegerArray(settingHandle, intvalue);
					}
					else
						throw new SettingTypeException(type.ToString(), value.GetType().ToString());
					break;
				case ArgTypes.STSTYPES.STS_ARRAY_BOOL:
				case ArgTypes.STSTYPES.STS_SET:
					// A bool[] goes through SetBoolArray. An int or enum array is written
					// unchanged through SetIntegerArray, so [2, 0] is stored as 2 and 0, not 1 and
					// 0. A double array maps each element to 1 when it is nonzero.
					if (value is bool[])
						SetBoolArray(settingHandle, (bool[])value);
					else if (value is int[] || (value.GetType().IsArray == true
						&& value.GetType().GetElementType().GetTypeInfo().IsEnum == true))
						SetIntegerArray(settingHandle, (int[])value);
					else if (value is double[])
					{
						double[] doublevalue = (double[])value;
						int[] intvalue = new int[doublevalue.Length];
						for (int i = 0; i < intvalue.Length; ++i)
						{
							intvalue[i] = doublevalue[i] != 0?1:0;
						}
						SetIntegerArray(settingHandle, intvalue);
					}
					else
						throw new SettingTypeException(type.ToString(), value.GetType().ToString());
					break;
				case ArgTypes.STSTYPES.STS_ARRAY_DOUBLE:
					// Ints, enums and bools are widened element by element into a new double[]
					// before SetDoubleArray is called.
					if (value is double[])
						SetDoubleArray(settingHandle, (double[])value);
					else if (value is int[] || (value.GetType().IsArray == true
						&& value.GetType().GetElementType().GetTypeInfo().IsEnum == true))
					{
						int[] intvalue = (int[])value;
						double[] doublevalue = new double[intvalue.Length];
						for (int i = 0; i < doublevalue.Length; ++i)
						{
							doublevalue[i] = (double)intvalue[i];
						}
						SetDoubleArray(settingHandle, doublevalue);
					}
					else if (value is bool[])
					{
						bool[] boolvalue = (bool[])value;
						double[] doublevalue = new double[boolvalue.Length];
						for (int i = 0; i < boolvalue.Length; ++i)
						{
							doublevalue[i] = boolvalue[i] ? 1 : 0;
						}
						SetDoubleArray(settingHandle, doublevalue);
					}
					else
						throw new SettingTypeException(type.ToString(), value.GetType().ToString());
					break;
				// Types without a branch here, including any STSTYPES member added later, throw
				// rather than being written.
				default:
					throw new SettingTypeException(type.ToString());
			}
		}

		/// <summary>
		/// Returns the value boxed. STS_ENUM comes back as a plain int rather than as an enum type,
		/// and STS_SET comes back as bool[], so callers cast the result to match.
		/// </summary>
		[SecuritySafeCritical]
		internal Object GetValue(IntPtr handle, ArgTypes.STSTYPES type)
		{
			switch (type)
			{
				case ArgTypes.STSTYPES.STS_BOOL:
					return GetBool(handle);
				case ArgTypes.STSTYPES.STS_INT:
				case ArgTypes.STSTYPES.STS_ENUM:
					return GetInteger(handle);
				case ArgTypes.STSTYPES.STS_DOUBLE:
					return GetDouble(handle);
				case ArgTypes.STSTYPES.STS_STRING:
					return GetString(handle);
				case ArgTypes.STSTYPES.STS_USTRING:
					return GetUnicodeString(handle);
				case ArgTypes.STSTYPES.STS_ARRAY_INT:
				case ArgTypes.STSTYPES.STS_ARRAY_ENUM:
					return GetIntegerArray(handle);
				case ArgTypes.STSTYPES.STS_ARRAY_BOOL:
				case ArgTypes.STSTYPES.STS_SET:
					return GetBoolArray(handle);
				case ArgTypes.STSTYPES.STS_ARRAY_DOUBLE:
					return GetDoubleArray(handle);
				default:
					throw new SettingTypeException(type.ToString());
			}
		}

		/// <summary>
		/// Element-level counterpart of SetValue, with the same per-element conversions. For
		/// example, a double 3.7 written into an int array stores 3. Scalar setting types fall
		/// through to default and throw.
		/// </summary>
		[SecuritySafeCritical]
		internal void SetArrayElementValue(ArgTypes.STSTYPES type, IntPtr handle, Object value, int index)
		{
			switch (type)
			{
				case ArgTypes.STSTYPES.STS_ARRAY_INT:
				case ArgTypes.STSTYPES.STS_ARRAY_ENUM:
					if (value is int || value.GetType().GetTypeInfo().IsEnum == true)
						SetIntegerArrayElement(handle, index, (int)value);
					else if (value is bool)
						SetIntegerArrayElement(handle, index, ((bool)value)?1:0);
					else if (value is double)
						SetIntegerArrayElement(handle, index, (int)(double)value);
					else
						throw new SettingTypeException(type.ToString(), value.GetType().ToString());
					break;
				case ArgTypes.STSTYPES.STS_ARRAY_BOOL:
				case ArgTypes.STSTYPES.STS_SET:
					if (value is bool)
						SetBoolArrayElement(handle, index, (bool)value);
					else if (value is int || value.GetType().GetTypeInfo().IsEnum == true)
						SetBoolArrayElement(handle, index, ((int)value != 0));
					else if (value is double)
						SetBoolArrayElement(handle, index, ((double)value) != 0);
					else
						throw new SettingTypeException(type.ToString(), value.GetType().ToString());
					break;
				case ArgTypes.STSTYPES.STS_ARRAY_DOUBLE:
					if (value is double)
						SetDoubleArrayElement(handle, index, (double)value);
					else if (value is int || value.GetType().GetTypeInfo().IsEnum == true)
						SetDoubleArrayElement(handle, index, (double)(int)value);
					else if (value is bool)
						SetDoubleArrayElement(handle, index, ((bool)value)?1:0);
					else
						throw new SettingTypeException(type.ToString(), value.GetType().ToString());
					break;
				default:
					throw new SettingTypeException(type.ToString());
			}
		}

		/// <summary>
		/// Only array types have elements, so every scalar type, and any unknown type, throws
		/// SettingTypeException.
		/// </summary>
		[SecuritySafeCritical]
		internal Object GetArrayElementValue(ArgTypes.STSTYPES type, IntPtr handle, int index)
		{
			switch (type)
			{
				case ArgTypes.STSTYPES.STS_ARRAY_INT:
				case ArgTypes.STSTYPES.STS_ARRAY_ENUM:
					return GetIntegerArrayElement(handle, index);
				case ArgTypes.STSTYPES.STS_ARRAY_BOOL:
				case ArgTypes.STSTYPES.STS_SET:
					return GetBoolArrayElement(handle, index);
				case ArgTypes.STSTYPES.STS_ARRAY_DOUBLE:
					return GetDoubleArrayElement(handle, index);
				default:
					throw new SettingTypeException(type.ToString());
			}
		}

		/// <summary>
		/// Each access costs an extra native type query before the read or write, because a bare
		/// handle carries no type.
		/// </summary>
		public Object this [IntPtr settingHandle]
		{
			[SecuritySafeCritical]
			get
			{
				return GetValue(settingHandle, GetSettingType(settingHandle));
			}
			[SecuritySafeCritical]
			set
			{
				SetValue(settingHandle, GetSettingType(settingHandle), value);
			}
		}

		/// <summary>
		/// Two lookups per access: strict name resolution, then a type query. An unknown name
		/// throws NoSettingException.
		/// </summary>
		public Object this [string settingName]
		{
			[SecuritySafeCritical]
			get
			{
				IntPtr settingHandle = GetStrictSettingHandle(settingName);
				return GetValue(settingHandle, GetSettingType(settingHandle));
			}
			[SecuritySafeCritical]
			set
			{
				IntPtr settingHandle = GetStrictSettingHandle(settingName);
				SetValue(settingHandle, GetSettingType(settingHandle), value);
			}
		}

		/// <summary>
		/// Uses the Setting's own SettingType, so no native type query runs and the conversion
		/// follows whatever type that Setting reports.
		/// </summary>
		public Object this [Setting setting]
		{
			[SecuritySafeCritical]
			get
			{
				return GetValue(setting.Handle, setting.SettingType);
			}
			[SecuritySafeCritical]
			set
			{
				SetValue(setting.Handle, setting.SettingType, value);
			}
		}

		/// <summary>
		/// Element indexer by handle. The type query decides whether the element is read as int,
		/// bool or double.
		/// </summary>
		public Object this [IntPtr settingHandle, int index]
		{
			[SecuritySafeCritical]
			get
			{
				return GetArrayElementValue(GetSettingType(settingHandle), settingHandle, index);
			}
			[SecuritySafeCritical]
			set
			{
				SetArrayElementValue(GetSettingType(settingHandle), settingHandle, value, index);
			}
		}

		/// <summary>
		/// Element indexer by name: strict resolution, then a type query, then the element access.
		/// </summary>
		public Object this [string settingName, int index]
		{
			[SecuritySafeCritical]
			get
			{
				IntPtr settingHandle = GetStrictSettingHandle(settingName);
				return GetArrayElementValue(GetSettingType(settingHandle), settingHandle, index);
			}
			[SecuritySafeCritical]
			set
			{
				IntPtr settingHandle = GetStrictSettingHandle(settingName);
				SetArrayElementValue(GetSettingType(settingHandle), settingHandle, value, index);
			}
		}

		/// <summary>
		/// Element indexer that trusts setting.SettingType, skipping the native type query.
		/// </summary>
		public Object this [Setting setting, int index]
		{
			[SecuritySafeCritical]
			get
			{
				return GetArrayElementValue(setting.SettingType, setting.Handle, index);
			}
			[SecuritySafeCritical]
			set
			{
				SetArrayElementValue(setting.SettingType, setting.Handle, value, index);
			}
		}

		/// <summary>
		/// Runs the name lookups only while handles is still null, so later calls are cheap no-ops.
		/// A lookup that throws SettingException leaves IntPtr.Zero at that index and the loop goes
		/// on, so the property for that index then passes IntPtr.Zero to the engine.
		/// </summary>
		[SecuritySafeCritical]
		internal static void InitHandles()
		{
			if (handles == null)
			{
				// Sized from settingNames rather than from the Handles enum, so only the name list
				// decides how many handles exist.
				handles = new IntPtr[settingNames.Length];
				for (int i = 0; i < settingNames.Length; ++i)
				{
					try
					{
						handles[i] = GetStrictSettingHandle(settingNames[i]);
					}
					catch (SettingException) // no setting
					{
									
					}
				}
			}
		}

		/// <summary>
		/// Same lazy, one-time fill for settingNamesPlus into handlesPlus, with the same
		/// IntPtr.Zero result for a name whose lookup throws SettingException.
		/// </summary>
		[SecuritySafeCritical]
		internal static void InitHandlesPlus()
		{
			if (handlesPlus == null)
			{
				handlesPlus = new IntPtr[settingNamesPlus.Length];
				for (int i = 0; i < settingNamesPlus.Length; ++i)
				{
					try
					{
						handlesPlus[i] = GetStrictSettingHandle(settingNamesPlus[i]);
					}
					catch (SettingException) // no setting
					{
					}
				}
			}
		}

		/// <summary>
		/// Stored as an int. In an unchecked context the casts map uint values above int.MaxValue
		/// to negative ints and back, so 4294967295 is stored as -1 and reads back as 4294967295.
		/// </summary>
		public uint TimeOut
		{
			[SecuritySafeCritical]
			get
			{
				return (uint)GetInteger(handles[(int)Handles.TimeOut]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.TimeOut], (int)value);
			}
		}

		/// <summary>
		/// Every bool property below follows this pattern: a 1 or 0 write through SetBool, and a
		/// nonzero-is-true read through GetBool.
		/// </summary>
		public bool NonGriddedTableDetection
		{
			[SecuritySafeCritical]
			get
			{
				return GetBool(handles[(int)Handles.NonGriddedTableDetection]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBool(handles[(int)Handles.NonGriddedTableDetection], value);
			}
		}

		public bool ForceSingleColumn
		{
			[SecuritySafeCritical]
			get
			{
				return GetBool(handles[(int)Handles.ForceSingleColumn]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBool(handles[(int)Handles.ForceSingleColumn], value);
			}
		}

		/// <summary>
		/// Enum properties cast the stored int both ways without a range check, so a value outside
		/// the enum's named members round-trips as a plain number.
		/// </summary>
		public ArgTypes.PAGEDESCRIPTION PageDescription
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.PAGEDESCRIPTION)GetInteger(handles[(int)Handles.PageDescription]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.PageDescription], (int)value);
			}
		}

		public bool ImageDownsample
		{
			[SecuritySafeCritical]
			get
			{
				return GetBool(handles[(int)Handles.ImageDownsample]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBool(handles[(int)Handles.ImageDownsample], value);
			}
		}

		public bool PreserveOriginalImage
		{
			[SecuritySafeCritical]
			get
			{
				return GetBool(handles[(int)Handles.PreserveOriginalImage]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBool(handles[(int)Handles.PreserveOriginalImage], value);
			}
		}

		public bool FaxCorrection
		{
			[SecuritySafeCritical]
			get
			{
				return GetBool(handles[(int)Handles.FaxCorrection]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBool(handles[(int)Handles.FaxCorrection], value);
			}
		}

		/// <summary>
		/// Assembled from three separate settings on each read. The setter writes them one at a
		/// time, so if the second write throws, the bits-per-pixel value has already changed.
		/// BitsPerPixel is cast to ushort when read.
		/// </summary>
		public ArgTypes.IMG_INFO ThumbnailImageInfo
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.IMG_INFO info = new ArgTypes.IMG_INFO();
				info.BitsPerPixel = (ushort)GetInteger(handles[(int)Handles.ThumbnailImageInfoBPP]);
				info.Size.cx = GetInteger(handles[(int)Handles.ThumbnailImageInfoX]);
				info.Size.cy = GetInteger(handles[(int)Handles.ThumbnailImageInfoY]);
				return info;
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.ThumbnailImageInfoBPP], value.BitsPerPixel);
				SetInteger(handles[(int)Handles.ThumbnailImageInfoX], value.Size.cx);
				SetInteger(handles[(int)Handles.ThumbnailImageInfoY], value.Size.cy);
			}
		}

		/// <summary>
		/// Uses the same uint-to-int round trip as TimeOut, so colour values above int.MaxValue are
		/// stored as negative ints.
		/// </summary>
		public uint ThumbnailColor
		{
			[SecuritySafeCritical]
			get
			{
				return (uint)GetInteger(handles[(int)Handles.ThumbnailColor]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.ThumbnailColor], (int)value);
			}
		}

		public ArgTypes.IMG_CONVERSION BinarizationMode
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMG_CONVERSION)GetInteger(handles[(int)Handles.BinarizationMode]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.BinarizationMode], (int)value);
			}
		}

		public int Brightness
		{
			[SecuritySafeCritical]
			get
			{
				return GetInteger(handles[(int)Handles.Brightness]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.Brightness], value);
			}
		}

		public int Threshold
		{
			[SecuritySafeCritical]
			get
			{
				return GetInteger(handles[(int)Handles.Threshold]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.Threshold], value);
			}
		}

		public ArgTypes.IMG_INVERT InversionMode
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMG_INVERT)GetInteger(handles[(int)Handles.InversionMode]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.InversionMode], (int)value);
			}
		}

		public ArgTypes.IMG_DESKEW DeskewMode
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMG_DESKEW)GetInteger(handles[(int)Handles.DeskewMode]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.DeskewMode], (int)value);
			}
		}

		public int Slope
		{
			[SecuritySafeCritical]
			get
			{
				return GetInteger(handles[(int)Handles.Slope]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.Slope], value);
			}
		}

		public ArgTypes.IMG_ROTATE RotationMode
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMG_ROTATE)GetInteger(handles[(int)Handles.RotationMode]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.RotationMode], (int)value);
			}
		}

		public ArgTypes.IMG_LINEORDER LineOrder
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMG_LINEORDER)GetInteger(handles[(int)Handles.LineOrder]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.LineOrder], (int)value);
			}
		}

		public ArgTypes.IMG_PADDING Padding
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMG_PADDING)GetInteger(handles[(int)Handles.Padding]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.Padding], (int)value);
			}
		}

		public ArgTypes.IMG_RGBORDER RGBOrder
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMG_RGBORDER)GetInteger(handles[(int)Handles.RGBOrder]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.RGBOrder], (int)value);
			}
		}

		public ArgTypes.IMG_STRETCHMODE StretchMode
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMG_STRETCHMODE)GetInteger(handles[(int)Handles.StretchMode]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.StretchMode], (int)value);
			}
		}

		public ArgTypes.IMG_RESENH ResolutionEnhancementMode
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMG_RESENH)GetInteger(handles[(int)Handles.ResolutionEnhancementMode]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.ResolutionEnhancementMode], (int)value);
			}
		}

		public bool Despeckle
		{
			[SecuritySafeCritical]
			get
			{
				return GetBool(handles[(int)Handles.Despeckle]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBool(handles[(int)Handles.Despeckle], value);
			}
		}

		/// <summary>
		/// Shares the IMG_CONVERSION type with BinarizationMode but reads the PrimaryMode setting,
		/// while BinarizationMode reads SecondaryMode.
		/// </summary>
		public ArgTypes.IMG_CONVERSION ConversionMode
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMG_CONVERSION)GetInteger(handles[(int)Handles.ConversionMode]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.ConversionMode], (int)value);
			}
		}

		public ArgTypes.IMG_DECOMP DecompositionMode
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMG_DECOMP)GetInteger(handles[(int)Handles.DecompositionMode]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.DecompositionMode], (int)value);
			}
		}

		public ArgTypes.RECOGNITIONMODULE DefaultRecognitionModule
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.RECOGNITIONMODULE)GetInteger(handles[(int)Handles.DefaultRecognitionModule]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.DefaultRecognitionModule], (int)value);
			}
		}

		public ArgTypes.CHR_FILTER DefaultFilter
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.CHR_FILTER)GetInteger(handles[(int)Handles.DefaultFilter]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.DefaultFilter], (int)value);
			}
		}

		/// <summary>
		/// Narrow-string property, so it goes through GetString and SetString rather than the
		/// unicode calls.
		/// </summary>
		public string TrainingFileName
		{
			[SecuritySafeCritical]
			get
			{
				return GetString(handles[(int)Handles.TrainingFileName]);
			}
			[SecuritySafeCritical]
			set
			{
				SetString(handles[(int)Handles.TrainingFileName], value);
			}
		}

		/// <summary>
		/// Each read builds a new RGBWeights from three separate settings. The setter writes red,
		/// green and blue in turn, so a failure partway leaves the earlier channels already
		/// changed.
		/// </summary>
		public RGBWeights DropoutColorWeights
		{
			[SecuritySafeCritical]
			get
			{
				return new RGBWeights(GetInteger(handles[(int)Handles.DropoutColorRed]), 
					GetInteger(handles[(int)Handles.DropoutColorGreen]),
					GetInteger(handles[(int)Handles.DropoutColorBlue]));
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.DropoutColorRed], value.red);
				SetInteger(handles[(int)Handles.DropoutColorGreen], value.green);
				SetInteger(handles[(int)Handles.DropoutColorBlue], value.blue);
			}
		}

		public ArgTypes.RMTRADEOFF TradeOff
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.RMTRADEOFF)GetInteger(handles[(int)Handles.RMTradeOff]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.RMTradeOff], (int)value);
			}
		}

		public ArgTypes.FILLINGMETHOD DefaultFillingMethod
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.FILLINGMETHOD)GetInteger(handles[(int)Handles.DefaultFillingMethod]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.DefaultFillingMethod], (int)value);
			}
		}

		public bool PdfTagInfo
		{
			[SecuritySafeCritical]
			get
			{
				return GetBool(handles[(int)Handles.PDFTagInfo]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBool(handles[(int)Handles.PDFTagInfo], value);
			}
		}

		public ArgTypes.RETAINCOLOR RetainColor
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.RETAINCOLOR)GetInteger(handles[(int)Handles.RetainColor]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.RetainColor], (int)value);
			}
		}

		/// <summary>
		/// Has no handles entry. It calls its own native get and set functions with this
		/// collection's SID, so it works even before InitHandles has run.
		/// </summary>
		public bool MORFax
		{
			[SecuritySafeCritical]
			get
			{
				bool res;
				ArgTypes.RECERR ret = RecAPI.kRecGetMorFaxed(SID, out res);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return res;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetMorFaxed(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public bool OMRFill
		{
			[SecuritySafeCritical]
			get
			{
				return GetBool(handles[(int)Handles.OMRFill]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBool(handles[(int)Handles.OMRFill], value);
			}
		}

		public ArgTypes.OMR_FRAME OMRFrame
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.OMR_FRAME)GetInteger(handles[(int)Handles.OMRFrame]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.OMRFrame], (int)value);
			}
		}

		public ArgTypes.OMR_SENSE OMRSense
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.OMR_SENSE)GetInteger(handles[(int)Handles.OMRSense]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.OMRSense], (int)value);
			}
		}

		public ArgTypes.HNR_STYLE HNRStyle
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.HNR_STYLE)GetInteger(handles[(int)Handles.HNRStyle]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.HNRStyle], (int)value);
			}
		}

		/// <summary>
		/// The getter passes height, width and space to the HNR_BOXDATA constructor in that order.
		/// The setter writes box_height, box_width and box_space to their own handles one at a
		/// time.
		/// </summary>
		public ArgTypes.HNR_BOXDATA HNRBoxData
		{
			[SecuritySafeCritical]
			get
			{
				return new ArgTypes.HNR_BOXDATA(GetInteger(handles[(int)Handles.HNRBoxHeight]),
					GetInteger(handles[(int)Handles.HNRBoxWidth]),
					GetInteger(handles[(int)Handles.HNRBoxSpace])); 
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.HNRBoxHeight], value.box_height);
				SetInteger(handles[(int)Handles.HNRBoxWidth], value.box_width);
				SetInteger(handles[(int)Handles.HNRBoxSpace], value.box_space);
			}
		}

		public bool HNRSpaceInclusion
		{
			[SecuritySafeCritical]
			get
			{
				return GetBool(handles[(int)Handles.HNRSpaces]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBool(handles[(int)Handles.HNRSpaces], value);
			}
		}
		public int JPGQuality
		{
			[SecuritySafeCritical]
			get
			{
				return GetInteger(handles[(int)Handles.JPGQuality]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.JPGQuality], value);
			}
		}

		/// <summary>
		/// Whole-array access, so a set must supply exactly as many flags as the engine's array
		/// holds, or SetBoolArray throws IncorrectArrayLengthException.
		/// </summary>
		public bool[] BarTypes
		{
			[SecuritySafeCritical]
			get
			{
				return GetBoolArray(handles[(int)Handles.BarTypes]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBoolArray(handles[(int)Handles.BarTypes], value);
			}
		}
		/// <summary>
		/// Builds a 41-flag array with only the listed types set and replaces the whole setting, so
		/// any type not listed is switched off, and null means none. The write succeeds only when
		/// the engine's array also holds 41 entries. A type whose int value is 41 or more throws
		/// IndexOutOfRangeException before anything is written. Listing a type twice just sets the
		/// same flag again.
		/// </summary>
		[SecuritySafeCritical]
		private void SetBarTypesInternal(IEnumerable<ArgTypes.BAR_TYPE> barTypes)
		{
			bool[] bars = new bool[(int)ArgTypes.BAR_TYPE.BOUNDARIES];
			if (barTypes != null)
			{
				foreach (ArgTypes.BAR_TYPE bar in barTypes)
				{
					bars[(int)bar] = true;
				}
			}
			// Goes through the BarTypes setter, so the handles entry and the length check both
			// apply here.
			BarTypes = bars;
		}
		/// <summary>
		/// The params form, so SetBarTypes() with no arguments clears every flag.
		/// </summary>
		[SecuritySafeCritical]
		public void SetBarTypes(params ArgTypes.BAR_TYPE[] barTypes)
		{
			SetBarTypesInternal(barTypes);
		}
		[SecuritySafeCritical]
		public void SetBarTypes(IEnumerable<ArgTypes.BAR_TYPE> barTypes)
		{
			SetBarTypesInternal(barTypes);
		}

		/// <summary>
		/// Static and tied to Base, collection 0, not to any instance. It still needs handles to
		/// have been initialized, like the instance properties.
		/// </summary>
		public static string UILanguage
		{
			[SecuritySafeCritical]
			get
			{
				return Settings.Base.GetString(handles[(int)Handles.UILanguage]);
			}
			[SecuritySafeCritical]
			set
			{
				Settings.Base.SetString(handles[(int)Handles.UILanguage], value);
			}
		}

		/// <summary>
		/// The value is written as given, with no clamping on the managed side.
		/// </summary>
		public int OCRThreadCount
		{
			[SecuritySafeCritical]
			get
			{
				return GetInteger(handles[(int)Handles.OCRThreadCount]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.OCRThreadCount], value);
			}
		}

		/// <summary>
		/// Backed by handlesPlus, so it needs InitHandlesPlus rather than InitHandles.
		/// </summary>
		public ArgTypes.OUTPUTLEVEL OutputLevel
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.OUTPUTLEVEL)GetInteger(handlesPlus[(int)HandlesPlus.OutputLevel]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handlesPlus[(int)HandlesPlus.OutputLevel], (int)value);
			}
		}

		public ArgTypes.HPAGESaveFlags HPAGESaveFlags
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.HPAGESaveFlags)GetInteger(handlesPlus[(int)HandlesPlus.HPAGESaveFlags]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handlesPlus[(int)HandlesPlus.HPAGESaveFlags], (int)value);
			}
		}

		public static string SerialNumber
		{
			[SecuritySafeCritical]
			get
			{
				string serial;
				ArgTypes.RECERR ret = RecAPI.kRecGetSerialNumber(out serial);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return serial;
			}
		}

		/// <summary>
		/// Returned straight from kRecGetVersion. There is no RECERR check, because the call
		/// returns the value itself.
		/// </summary>
		public static int Version
		{
			[SecuritySafeCritical]
			get
			{
				return RecAPI.kRecGetVersion();
			}
		}

		/// <summary>
		/// Same whole-array length rule as BarTypes.
		/// </summary>
		public bool[] Languages
		{
			[SecuritySafeCritical]
			get
			{
				return GetBoolArray(handles[(int)Handles.Languages]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBoolArray(handles[(int)Handles.Languages], value);
			}
		}
		/// <summary>
		/// Same pattern as SetBarTypesInternal, with 127 flags. A language whose int value is 127
		/// or more throws IndexOutOfRangeException, and the write passes the length check only when
		/// the engine's array also holds 127 entries.
		/// </summary>
		[SecuritySafeCritical]
		private void SetLanguagesInternal(IEnumerable<ArgTypes.LANGUAGES> langs)
		{
			bool[] langFlags = new bool[(int)ArgTypes.LANGUAGES.CURRENT_LANGUAGE];
			if (langs != null)
			{
				foreach (ArgTypes.LANGUAGES lang in langs)
				{
					langFlags[(int)lang] = true;
				}
			}
			Languages = langFlags;
		}

		[SecuritySafeCritical]
		public void SetLanguages(params ArgTypes.LANGUAGES[] langs)
		{
			SetLanguagesInternal(langs);
		}

		/// <summary>
		/// Private IEnumerable form. Outside callers reach SetLanguagesInternal through the params
		/// overload.
		/// </summary>
		[SecuritySafeCritical]
		private void SetLanguages(IEnumerable<ArgTypes.LANGUAGES> langs)
		{
			SetLanguagesInternal(langs);
		}

		/// <summary>
		/// Stored as a unicode string, unlike the bool-array Languages property.
		/// </summary>
		public string LanguagesPlus
		{
			[SecuritySafeCritical]
			get
			{
				return GetUnicodeString(handles[(int)Handles.LanguagesPlus]);
			}
			[SecuritySafeCritical]
			set
			{
				SetUnicodeString(handles[(int)Handles.LanguagesPlus], value);
			}
		}

		public string FilterPlus
		{
			[SecuritySafeCritical]
			get
			{
				return GetUnicodeString(handles[(int)Handles.FilterPlus]);
			}
			[SecuritySafeCritical]
			set
			{
				SetUnicodeString(handles[(int)Handles.FilterPlus], value);
			}
		}

		public ArgTypes.DTXTOUTPUTFORMATS DTXTFormat
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.DTXTOUTPUTFORMATS)GetInteger(handles[(int)Handles.DTXTFormat]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.DTXTFormat], (int)value);
			}
		}

		/// <summary>
		/// Read-only and fetched fresh from the engine on each access for this collection.
		/// </summary>
		public ArgTypes.STATISTIC Statistics
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.STATISTIC statistics;
				ArgTypes.RECERR ret = RecAPI.kRecGetStatistics
					(SID, out statistics);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return statistics;
			}
		}

		/// <summary>
		/// Stored as the character's int code. Reading casts back to char and keeps the low 16 bits
		/// in an unchecked context, so a stored 65 reads as 'A'.
		/// </summary>
		public char RejectedSymbol
		{
			[SecuritySafeCritical]
			get
			{
				return (char)GetInteger(handles[(int)Handles.RejectedSymbol]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.RejectedSymbol], (int)value);
			}
		}

		public char MissingSymbol
		{
			[SecuritySafeCritical]
			get
			{
				return (char)GetInteger(handles[(int)Handles.MissingSymbol]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.MissingSymbol], (int)value);
			}
		} 

		/// <summary>
		/// Not backed by a handle. It calls its own native get and set functions with this
		/// collection's SID.
		/// </summary>
		public string CodePage
		{
			[SecuritySafeCritical]
			get 
			{
				string retstring;
				ArgTypes.RECERR ret = RecAPI.kRecGetCodePage(SID, out retstring);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retstring;
			}
			[SecuritySafeCritical]
			set 
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetCodePage(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public bool Spell
		{
			[SecuritySafeCritical]
			get
			{
				return GetBool(handles[(int)Handles.Spell]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBool(handles[(int)Handles.Spell], value);
			}
		}

		public ArgTypes.LANGUAGES SpellLanguage
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.LANGUAGES)GetInteger(handles[(int)Handles.SpellLanguage]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.SpellLanguage], (int)value);
			}
		}

		public string[] VerticalDictionaries
		{
			[SecuritySafeCritical]
			get
			{
				string[] retarray;
				ArgTypes.RECERR ret = RecAPI.kRecGetVerticalDictionaries(SID, out retarray);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retarray;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetVerticalDictionaries(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		/// <summary>
		/// Uses the kRecGetVerticalDictionaries overload with an int out parameter, so it returns a
		/// count without fetching the names.
		/// </summary>
		public int VerticalDictionariesCount
		{
			[SecuritySafeCritical]
			get
			{
				int retCount;
				ArgTypes.RECERR ret = RecAPI.kRecGetVerticalDictionaries(SID, out retCount);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retCount;
			}
		}

		public bool UDState
		{
			[SecuritySafeCritical]
			get
			{
				bool retUDState;
				ArgTypes.RECERR ret = RecAPI.kRecGetUDState
					(SID, out retUDState);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retUDState;
			}
		}

		/// <summary>
		/// Static: the module list needs no collection.
		/// </summary>
		public static ArgTypes.KRECMODULEINFO[] ModulesInfo
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.KRECMODULEINFO[] retKRECMODULEINFO;
				ArgTypes.RECERR ret = RecAPI.kRecGetModulesInfo(out retKRECMODULEINFO);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retKRECMODULEINFO;
			}
		}

		public static string[] AllCodePages
		{
			[SecuritySafeCritical]
			get
			{
				string[] retStrings;
				ArgTypes.RECERR ret = RecAPI.kRecGetAllCodePages(out retStrings);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retStrings;
			}
		}

		public static ArgTypes.LANGUAGES[] AllSpellLanguages
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.LANGUAGES[] spellLanguages;
				ArgTypes.RECERR ret = RecAPI.kRecGetAllSpellLanguages(out spellLanguages);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return spellLanguages;
			}
		}

		/// <summary>
		/// Reads the TextFormat entry of handlesPlus as a narrow string.
		/// </summary>
		public string OutputFormat
		{
			[SecuritySafeCritical]
			get
			{
				return GetString(handlesPlus[(int)HandlesPlus.TextFormat]);
			}
			[SecuritySafeCritical]
			set
			{
				SetString(handlesPlus[(int)HandlesPlus.TextFormat], value);
			}
		}

		/// <summary>
		/// Comes from RecAPIPlus rather than RecAPI, and needs no collection.
		/// </summary>
		public static string[] AllOutputFormats
		{
			[SecuritySafeCritical]
			get
			{
				string[] outputFormats;
				ArgTypes.RECERR ret = RecAPIPlus.RecGetAllOutputFormats(out outputFormats);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return outputFormats;
			}
		}

		/// <summary>
		/// Set-only: the callback is registered for this collection through kRecSetCBProgMon, and
		/// there is no getter to read it back.
		/// </summary>
		public ArgTypes.PROGMON_CB ProgressMonitor
		{
			[SecuritySafeCritical]
			set
			{

				ArgTypes.RECERR ret = RecAPI.kRecSetCBProgMon(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		/// <summary>
		/// kRecGetLastError returns the main code and fills extendedCode and description through
		/// out parameters straight into the new struct's fields. There is no RECERR check, because
		/// the code is the result.
		/// </summary>
		public static Error LastError
		{
			[SecuritySafeCritical]
			get
			{
				Error retError = new Error();//Struct
				retError.code = RecAPI.kRecGetLastError(out retError.extendedCode, out retError.description);
				return retError;
			}
		}

		/// <summary>
		/// Parameterless native overload that returns only the code.
		/// </summary>
		public static ArgTypes.RECERR LastErrorCode
		{
			[SecuritySafeCritical]
			get
			{
				return RecAPI.kRecGetLastError();
			}
		}

		/// <summary>
		/// fileName and defaultSection are filled through out parameters straight into the struct.
		/// </summary>
		public UserDictionaryInfo UserDictionary
		{
			[SecuritySafeCritical]
			get
			{
				UserDictionaryInfo retUserDictionary = new UserDictionaryInfo();//Struct
				ArgTypes.RECERR ret = RecAPI.kRecGetUserDictionary
					(SID, out retUserDictionary.fileName, out retUserDictionary.defaultSection);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retUserDictionary;
			}
		}

		/// <summary>
		/// Static and needs no collection, unlike Scanners below, which passes this collection's
		/// SID.
		/// </summary>
		public static string[] AllScanners
		{
			[SecuritySafeCritical]
			get
			{
				string[] retAllScanners;
				ArgTypes.RECERR ret = RecAPI.kRecGetAllScanners(out retAllScanners);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retAllScanners;
			}
		}

		public string[] Scanners
		{
			[SecuritySafeCritical]
			get
			{
				string[] scannersString;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanners(SID, out scannersString);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return scannersString;
			}
		}

		/// <summary>
		/// Never throws on any code: rc is copied into the result, info comes from the call's
		/// return value, and symbolic arrives through its out parameter.
		/// </summary>
		[SecuritySafeCritical]
		public static ErrorInfo ErrorInfo(ArgTypes.RECERR rc)
		{
			ErrorInfo retErrorInfo = new ErrorInfo();//Struct
			retErrorInfo.code = rc;
			retErrorInfo.info = RecAPI.kRecGetErrorInfo(rc, out retErrorInfo.symbolic);
			return retErrorInfo;
		}

		[SecuritySafeCritical]
		public static string BarTypeName(ArgTypes.BAR_TYPE bar)
		{
			string retName;
			ArgTypes.RECERR ret = RecAPI.kRecGetBarTypeName(bar, out retName);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return retName;
		}

		[SecuritySafeCritical]
		public static bool IsMultipageFileFormat(ArgTypes.IMF_FORMAT format)
		{
			bool retB;
			ArgTypes.RECERR ret = RecAPI.kRecIsMultipageImgFileFormat(format, out retB);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return retB;
		}

		/// <summary>
		/// Asks the engine for a language's info struct. A code other than OK throws.
		/// </summary>
		[SecuritySafeCritical]
		public static ArgTypes.LANGUAGE_INFO LanguageInfo(ArgTypes.LANGUAGES language)
		{
			ArgTypes.LANGUAGE_INFO retLanguageInfo;//Struct
			ArgTypes.RECERR ret = RecAPI.kRecGetLanguageInfo(language, out retLanguageInfo);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return retLanguageInfo;
		}

		/// <summary>
		/// description and type are written straight into the returned struct's fields.
		/// </summary>
		[SecuritySafeCritical]
		public static CodePageInfo CodePageInfo(string codePage)
		{
			CodePageInfo retCodePageInfo = new CodePageInfo();//Struct
			ArgTypes.RECERR ret = RecAPI.kRecGetCodePageInfo
				(codePage, out retCodePageInfo.description, out retCodePageInfo.type);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return retCodePageInfo;
		}

		public string Scanner
		{
			[SecuritySafeCritical]
			get
			{
				string scannerString;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanner(SID, out scannerString);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return scannerString;
			}
		}

		public string ScannerManufacturer
		{
			[SecuritySafeCritical]
			get
			{
				string manufacturerString;
				ArgTypes.RECERR ret = RecAPI.kRecGetScannerManufacturer
					(SID, out manufacturerString);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return manufacturerString;
			}
		}

		public string ScannerModel
		{
			[SecuritySafeCritical]
			get
			{
				string modelString;
				ArgTypes.RECERR ret = RecAPI.kRecGetScannerModel
					(SID, out modelString);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return modelString;
			}
		}

		public string ScannerVersion
		{
			[SecuritySafeCritical]
			get
			{
				string versionString;
				ArgTypes.RECERR ret = RecAPI.kRecGetScannerVersion(SID, out versionString);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return versionString;
			}
		}

		/// <summary>
		/// Read-only, unlike ScannerStartMode below, which also has a setter. Both query through
		/// this collection's SID.
		/// </summary>
		public ArgTypes.RSDST ScannerStartModeCapability
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDST retSS;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanStartModeCapa
					(SID, out retSS);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retSS;
			}
		}

		public ArgTypes.RSDST ScannerStartMode
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDST retSS;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanStartMode(SID, out retSS);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retSS;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanStartMode(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public ArgTypes.RSDPS ScannerPaperSourceCapability
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDPS retPS;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanPaperSourceCapa(SID, out retPS);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retPS;
			}
		}

		public ArgTypes.RSDPS ScannerPaperSource
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDPS retPS;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanPaperSource
					(SID, out retPS);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retPS;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanPaperSource(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public ArgTypes.RSDDX ScannerDuplexCapability
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDDX retDX;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanDuplexCapa(SID, out retDX);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retDX;
			}
		}

		public ArgTypes.RSDDX ScannerDuplex
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDDX retDX;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanDuplex(SID, out retDX);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retDX;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanDuplex(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public ArgTypes.RSDRS ScannerResolutionCapability
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDRS retRS;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanResolutionCapa(SID, out retRS);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retRS;
			}
		}

		/// <summary>
		/// The value is passed to the engine as a uint, with no range check here.
		/// </summary>
		public uint ScannerResolution
		{
			[SecuritySafeCritical]
			get
			{
				uint retUI;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanResolution
					(SID, out retUI);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retUI;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanResolution(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public ArgTypes.SIZE ScannerSize
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.SIZE retSize;
				ArgTypes.RECERR ret = RecAPI.kRecGetScannerSize(SID, out retSize);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retSize;
			}
		}

		public ArgTypes.SIZE ScannerFlatbedSize
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.SIZE retSize;
				ArgTypes.RECERR ret = RecAPI.kRecGetScannerFlatbedSize(SID, out retSize);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retSize;
			}
		}

		public ArgTypes.SIZE ScannerADFSize
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.SIZE retSize;
				ArgTypes.RECERR ret = RecAPI.kRecGetScannerADFSize(SID, out retSize);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retSize;
			}
		}

		public ArgTypes.SIZE ScannerTransparencySize
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.SIZE retSize;
				ArgTypes.RECERR ret = RecAPI.kRecGetScannerTransparencySize(SID, out retSize);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retSize;
			}
		}

		public ArgTypes.SIZE ScannerPaperSize
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.SIZE retSize;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanPaperSize
					(SID, out retSize);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retSize;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanPaperSize(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		/// <summary>
		/// The rectangle is read and written whole through one native call each way.
		/// </summary>
		public ArgTypes.RECT ScannerArea
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RECT retRect;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanArea(SID, out retRect);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retRect;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanArea(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public ArgTypes.RSDOR ScannerOrientationCapability
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDOR retOR;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanOrientationCapa(SID, out retOR);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retOR;
			}
		}

		public ArgTypes.RSDOR ScannerOrientation
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDOR retOR;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanOrientation
					(SID, out retOR);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retOR;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanOrientation(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public Boolean ScannerAutoBrightnessCapability
		{
			[SecuritySafeCritical]
			get
			{
				Boolean retBool;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanAutoBrightnessCapa(SID, out retBool);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retBool;
			}
		}

		public uint ScannerBrightnessMaxValue
		{
			[SecuritySafeCritical]
			get
			{
				uint retUInt;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanBrightnessMaxVal
					(SID, out retUInt);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retUInt;
			}
		}

		public uint ScannerBrightnessDefaultValue
		{
			[SecuritySafeCritical]
			get
			{
				uint retUInt;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanBrightnessDefVal
					(SID, out retUInt);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retUInt;
			}
		}
		public uint ScannerBrightnessValue
		{
			[SecuritySafeCritical]
			get
			{
				uint retUInt;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanBrightnessVal
					(SID, out retUInt);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retUInt;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanBrightnessVal
					(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		/// <summary>
		/// Uses different native calls from ScannerBrightnessValue (kRecGetScanBrightness versus
		/// kRecGetScanBrightnessVal). The two are never converted into each other here.
		/// </summary>
		public uint ScannerBrightnessPercentage
		{
			[SecuritySafeCritical]
			get
			{
				uint retUInt;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanBrightness(SID, out retUInt);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retUInt;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanBrightness
					(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public uint ScannerContrastMaxValue
		{
			[SecuritySafeCritical]
			get
			{
				uint retUInt;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanContrastMaxVal
					(SID, out retUInt);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retUInt;
			}
		}

		public uint ScannerContrastDefaultValue
		{
			[SecuritySafeCritical]
			get
			{
				uint retUInt;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanContrastDefVal(SID, out retUInt);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retUInt;
			}
		}

		public uint ScannerContrastValue
		{
			[SecuritySafeCritical]
			get
			{
				uint retUInt;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanContrastVal(SID, out retUInt);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retUInt;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanContrastVal
					(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		/// <summary>
		/// As with brightness, the percentage and the raw value use separate native calls.
		/// </summary>
		public uint ScannerContrastPercentage
		{
			[SecuritySafeCritical]
			get
			{
				uint retUInt;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanContrast(SID, out retUInt);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retUInt;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanContrast(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public ArgTypes.RSDII ScannerBitsPerSampleCapability
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDII retBPSC;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanBitsPerSampleCapa
					(SID, out retBPSC);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retBPSC;
			}
		}

		public ArgTypes.RSDII ScannerBitsPerSample
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDII retBPS;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanBitsPerSample
					(SID, out retBPS);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retBPS;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanBitsPerSample(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public ArgTypes.RSDLC ScannerDropoutCapability
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDLC retDO;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanDropoutCapa(SID, out retDO);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retDO;
			}
		}

		public ArgTypes.RSDLC ScannerDropout
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDLC retDO;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanDropout(SID, out retDO);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retDO;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanDropout(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public ArgTypes.RSDAD ScannerAdjustCapability
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDAD retDA;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanAdjustCapa(SID, out retDA);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retDA;
			}
		}

		public ArgTypes.RSDAS ScannerADF
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RSDAS retADF;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanADF(SID, out retADF);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retADF;
			}
		}

		public Boolean ScannerIgnoreErrors
		{
			[SecuritySafeCritical]
			get
			{
				Boolean retSE;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanErrorMode(SID, out retSE);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retSE;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanErrorMode(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		public Boolean ScannerParamSource
		{
			[SecuritySafeCritical]
			get
			{
				Boolean retPS;
				ArgTypes.RECERR ret = RecAPI.kRecGetScanParamSource
					(SID, out retPS);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retPS;
			}
			[SecuritySafeCritical]
			set
			{
				ArgTypes.RECERR ret = RecAPI.kRecSetScanParamSource(SID, value);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		/// <summary>
		/// Combines paper, orientation and source in one native query for this collection.
		/// </summary>
		[SecuritySafeCritical]
		public bool ScannerIsPaperSizeSupported(ArgTypes.RSDPP paper, bool portrait, ArgTypes.RSDPS paperSource)
		{
			bool retB;
			ArgTypes.RECERR ret = RecAPI.kRecIsScanPaperSizeSupported
				(SID, paper, portrait, paperSource, out retB);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return retB;
		}
		
		/// <summary>
		/// An instance method, but the native call takes no SID, so it never reads SID and also
		/// works on a disposed instance.
		/// </summary>
		[SecuritySafeCritical]
		public ArgTypes.SIZE ScannerStandardPaperSize(ArgTypes.RSDPP paper)
		{
			ArgTypes.SIZE retSize;
			ArgTypes.RECERR ret = RecAPI.kRecGetScanStandardPaperSize(paper, out retSize);
			if (ret != ArgTypes.RECERR.OK)
			{
				throw new SettingException(ret);
			}
			return retSize;
		}

		public string ScannerSelected 
		{
			[SecuritySafeCritical]
			get
			{
				string retScannerSelected;
				ArgTypes.RECERR ret = RecAPI.kRecGetScannerSelected
					(SID, out retScannerSelected);
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return retScannerSelected;
			}
			[SecuritySafeCritical]
			set
			{
				bool retSelectScannerFailed;
				ArgTypes.RECERR ret = RecAPI.kRecSetScannerSelected(SID, value, out retSelectScannerFailed);
				// The failure flag is checked before the return code, so a failed selection
				// reports ScannerNotAvailable even when ret is also not OK.
				if (retSelectScannerFailed == true)
				{
					throw new ScannerNotAvailable();
				}
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
			}
		}

		/// <summary>
		/// RSD_NOCARD is read as a plain false. Any other result that is not OK still throws.
		/// </summary>
		public Boolean ScannerIsInterfaceReady
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RECERR ret = RecAPI.kRecCheckScannerInterface(SID);
				if (ret == ArgTypes.RECERR.RSD_NOCARD)
				{
					return false;
				}
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return true;
			}
		}

		/// <summary>
		/// RSD_NOTREADY maps to false. Other failures throw, so false always means specifically not
		/// ready.
		/// </summary>
		public Boolean ScannerIsReady
		{
			[SecuritySafeCritical]
			get
			{
				ArgTypes.RECERR ret = RecAPI.kRecCheckScannerReady(SID);
				if (ret == ArgTypes.RECERR.RSD_NOTREADY)
				{
					return false;
				}
				if (ret != ArgTypes.RECERR.OK)
				{
					throw new SettingException(ret);
				}
				return true;
			}
		}

		/// <summary>
		/// Backed by a double setting, so it uses GetDouble and SetDouble rather than the int API.
		/// </summary>
		public double JPGGrayQualityMult
		{
			[SecuritySafeCritical]
			get
			{
				return GetDouble(handles[(int)Handles.JPGGrayQualityMult]);
			}
			[SecuritySafeCritical]
			set
			{
				SetDouble(handles[(int)Handles.JPGGrayQualityMult], value);
			}
		}

		public bool JP2KQualityModeIsSlopeThrBased
		{
			[SecuritySafeCritical]
			get
			{
				return GetBool(handles[(int)Handles.JP2KQualityModeIsSlopeThrBased]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBool(handles[(int)Handles.JP2KQualityModeIsSlopeThrBased], value);
			}
		}

		public bool JP2KAlternativeCfg
		{
			[SecuritySafeCritical]
			get
			{
				return GetBool(handles[(int)Handles.JP2KAlternativeCfg]);
			}
			[SecuritySafeCritical]
			set
			{
				SetBool(handles[(int)Handles.JP2KAlternativeCfg], value);
			}
		}

		public int JP2KColorSlopeThrMin
		{
			[SecuritySafeCritical]
			get
			{
				return GetInteger(handles[(int)Handles.JP2KColorSlopeThrMin]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.JP2KColorSlopeThrMin], value);
			}
		}

		public int JP2KColorSlopeThrMax
		{
			[SecuritySafeCritical]
			get
			{
				return GetInteger(handles[(int)Handles.JP2KColorSlopeThrMax]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.JP2KColorSlopeThrMax], value);
			}
		}

		public int JP2KGraySlopeThrMin
		{
			[SecuritySafeCritical]
			get
			{
				return GetInteger(handles[(int)Handles.JP2KGraySlopeThrMin]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.JP2KGraySlopeThrMin], value);
			}
		}

		public int JP2KGraySlopeThrMax
		{
			[SecuritySafeCritical]
			get
			{
				return GetInteger(handles[(int)Handles.JP2KGraySlopeThrMax]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.JP2KGraySlopeThrMax], value);
			}
		}

		public ArgTypes.JPG_CODING_FLAGS JPGCodingFlags
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.JPG_CODING_FLAGS)GetInteger(handles[(int)Handles.JPGCodingFlags]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.JPGCodingFlags], (int)value);
			}
		}

		public int WMPQuality
		{
			[SecuritySafeCritical]
			get
			{
				return GetInteger(handles[(int)Handles.WMPQuality]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.WMPQuality], value);
			}
		}

		public ArgTypes.PDF_REC_MODE PDFRecognitionMode
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.PDF_REC_MODE)GetInteger(handles[(int)Handles.PDFRecognitionMode]);
			}

			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.PDFRecognitionMode], (int)value);
			}
		}

		public ArgTypes.PDF_PROC_MODE PDFProcessingMode
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.PDF_PROC_MODE)GetInteger(handles[(int)Handles.PDFProcessingMode]);
			}

			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.PDFProcessingMode], (int)value);
			}
		}

		public ArgTypes.IMF_PDFENCRYPTION PDFEncryption
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMF_PDFENCRYPTION)GetInteger(handles[(int)Handles.ImfPDFEncryption]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.ImfPDFEncryption], (int)value);
			}
		}

		public ArgTypes.IMF_IMAGEQUALITY DTxtPDFBWImageQuality
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMF_IMAGEQUALITY)GetInteger(handles[(int)Handles.DTxtPDFBWQuality]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.DTxtPDFBWQuality], (int)value);
			}
		}

		public ArgTypes.IMF_IMAGEQUALITY DTxtPDFColorImageQuality
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMF_IMAGEQUALITY)GetInteger(handles[(int)Handles.DTxtPDFColorQuality]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.DTxtPDFColorQuality], (int)value);
			}
		}

		public ArgTypes.IMF_MRCLEVEL DTxtMRCLevel
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMF_MRCLEVEL)GetInteger(handles[(int)Handles.DTxtMRCLevel]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.DTxtMRCLevel], (int)value);
			}

		}

		public ArgTypes.IMF_PDFCOMPATIBILITY PDFCompatibility
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.IMF_PDFCOMPATIBILITY)GetInteger(handles[(int)Handles.PDFCompatibility]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handles[(int)Handles.PDFCompatibility], (int)value);
			}
		}

		/// <summary>
		/// Reads the Formatter.df.mode entry through handlesPlus, so it needs InitHandlesPlus to
		/// have run.
		/// </summary>
		public ArgTypes.DocFormatter_Mode DocFormatterMode
		{
			[SecuritySafeCritical]
			get
			{
				return (ArgTypes.DocFormatter_Mode)GetInteger(handlesPlus[(int)HandlesPlus.DocFormatterMode]);
			}
			[SecuritySafeCritical]
			set
			{
				SetInteger(handlesPlus[(int)HandlesPlus.DocFormatterMode], (int)value);
			}
		}

		#endregion IO
	}
}
