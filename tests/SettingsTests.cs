/*
 * Xunit tests for the Settings wrapper: separate collections and their handles, values of every
 * type read and written by name, handle and Setting object, and the typed properties. They also
 * cover restoring defaults, building, cloning and deleting a settings tree, copying between
 * collections, and saving and loading files. The typed table pairs each property with its setting
 * name, and Other, Raw and ChangeAll use reflection over it to change each property and compare it
 * with the name indexer. Tests that touch plus settings call RecInitPlus after Engine.Start, and
 * tests that create settings under the Tests branch delete it at the end.
 */
using System;
using System.IO;
using System.Reflection;
using OmniPageCSDK.ArgTypes;
using OmniPageCSDK.CAPI;
using Xunit;

namespace CAPI.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Typed properties of Settings that each read and write one setting, with its name.
        /// </summary>
        private static readonly string[,] typed =
        {
            { "TimeOut", "Kernel.TimeOut" }, { "NonGriddedTableDetection", "Kernel.Decomp.EnableNonGrid" },
            { "ForceSingleColumn", "Kernel.Decomp.ForceSingleColumn" }, { "PageDescription", "Kernel.Decomp.PageDesc" },
            { "ImageDownsample", "Kernel.Img.ViewDownsample" }, { "PreserveOriginalImage", "Kernel.Img.KeepOriginalImage" },
            { "FaxCorrection", "Kernel.Img.FaxCorrectionEnabled" }, { "ThumbnailColor", "Kernel.Img.Thumbnail.Color" },
            { "BinarizationMode", "Kernel.Img.Binarization.SecondaryMode" }, { "Brightness", "Kernel.Img.Binarization.Brightness" },
            { "Threshold", "Kernel.Img.Binarization.Threshold" }, { "InversionMode", "Kernel.Img.Invert" },
            { "DeskewMode", "Kernel.Img.Deskew.Mode" }, { "Slope", "Kernel.Img.Deskew.Slope" },
            { "RotationMode", "Kernel.Img.Rotation" }, { "LineOrder", "Kernel.Img.LineOrder" },
            { "Padding", "Kernel.Img.Padding" }, { "RGBOrder", "Kernel.Img.RGBOrder" },
            { "StretchMode", "Kernel.Img.StretchMode" }, { "ResolutionEnhancementMode", "Kernel.Img.ResolutionEnhancement" },
            { "Despeckle", "Kernel.Img.DespeckleMode" }, { "ConversionMode", "Kernel.Img.Binarization.PrimaryMode" },
            { "DecompositionMode", "Kernel.Decomp.Method" }, { "DefaultRecognitionModule", "Kernel.OcrMgr.DefaultRecognitionModule" },
            { "DefaultFilter", "Kernel.Chr.DefaultFilter" }, { "TrainingFileName", "Kernel.OcrMgr.Training.FileName" },
            { "TradeOff", "Kernel.OcrMgr.TradeOff" }, { "DefaultFillingMethod", "Kernel.OcrMgr.DefaultFillingMethod" },
            { "PdfTagInfo", "Kernel.Imf.PDF.UseTagInfo" }, { "RetainColor", "Kernel.OcrMgr.RetainColor" },
            { "OMRFill", "Kernel.Ocr.OMR.Fill" }, { "OMRFrame", "Kernel.Ocr.OMR.Frame" },
            { "OMRSense", "Kernel.Ocr.OMR.Sense" }, { "HNRStyle", "Kernel.Ocr.HNR.Database" },
            { "HNRSpaceInclusion", "Kernel.Ocr.HNR.Spaces" }, { "JPGQuality", "Kernel.Imf.JPG.Quality" },
            { "OCRThreadCount", "Kernel.RPP.RecThreadCount" }, { "LanguagesPlus", "Kernel.Chr.LanguagesPlus" },
            { "FilterPlus", "Kernel.Chr.FilterPlus" }, { "DTXTFormat", "Kernel.DTXT.DirectTxtFormat" },
            { "RejectedSymbol", "Kernel.Chr.Rejected" }, { "MissingSymbol", "Kernel.Chr.Missing" },
            { "Spell", "Kernel.OcrMgr.Spell.SpellEnabled" }, { "SpellLanguage", "Kernel.OcrMgr.Spell.SpellLang" },
            { "JPGGrayQualityMult", "Kernel.Imf.JPG.GrayQualityMult" }, { "JP2KQualityModeIsSlopeThrBased", "Kernel.Imf.JP2K.QualityModeIsSlopeThrBased" },
            { "JP2KAlternativeCfg", "Kernel.Imf.JP2K.AlternativeCfg" }, { "JP2KColorSlopeThrMin", "Kernel.Imf.JP2K.ColorSlopeThrMin" },
            { "JP2KColorSlopeThrMax", "Kernel.Imf.JP2K.ColorSlopeThrMax" }, { "JP2KGraySlopeThrMin", "Kernel.Imf.JP2K.GraySlopeThrMin" },
            { "JP2KGraySlopeThrMax", "Kernel.Imf.JP2K.GraySlopeThrMax" }, { "JPGCodingFlags", "Kernel.Imf.JPG.JPGCodingFlags" },
            { "WMPQuality", "Kernel.Imf.WMP.Quality" }, { "PDFRecognitionMode", "Kernel.OcrMgr.PDF.RecognitionMode" },
            { "PDFProcessingMode", "Kernel.OcrMgr.PDF.ProcessingMode" }, { "PDFEncryption", "Kernel.Imf.PDF.PDFSecurity.Type" },
            { "DTxtPDFBWImageQuality", "Kernel.DTxt.PDF.BWQuality" }, { "DTxtPDFColorImageQuality", "Kernel.DTxt.PDF.ColorQuality" },
            { "DTxtMRCLevel", "Kernel.DTxt.PDF.UseMRC" }, { "PDFCompatibility", "Kernel.Imf.PDF.Compatibility" },
            { "OutputLevel", "APIPlus.Output.OutputLevel" }, { "HPAGESaveFlags", "APIPlus.HPAGE.SaveFlags" },
            { "OutputFormat", "APIPlus.Output.TextFormat" }, { "DocFormatterMode", "Formatter.df.mode" },
        };

        /// <summary>
        /// A value of the same type as current, but another one.
        /// </summary>
        private static object Other(object current)
        {
            // Each case moves the value one step within its own type: false becomes true, 7
            // becomes 8, 'a' becomes 'b', 0.5 becomes 1.0 and "x" becomes "xx". Anything else is
            // taken as an enum, and Enum.ToObject builds the next number even where no member has
            // it.
            switch (current)
            {
                case bool b: return !b;
                case int i: return i + 1;
                case uint u: return u + 1;
                case char c: return (char)(c + 1);
                case double d: return d + 0.5;
                case string s: return s + "x";
                default: return Enum.ToObject(current.GetType(), Convert.ToInt32(current) + 1);
            }
        }

        /// <summary>
        /// The value as the name indexer gives it back: ints for enums, unsigned ints and chars.
        /// </summary>
        private static object Raw(object value)
        {
            // bool, double and string pass through; enums, uint and char go through
            // Convert.ToInt32, so an enum member compares as its number and 'b' as 98.
            return value is bool || value is double || value is string ? value : Convert.ToInt32(value);
        }

        /// <summary>
        /// Gives each typed property a value other than its default in s.
        /// </summary>
        private static void ChangeAll(Settings s)
        {
            // Every row is read and then set to Other of that value, so after one call each typed
            // property differs from what the collection held before.
            for (int k = 0; k < typed.GetLength(0); ++k)
            {
                PropertyInfo p = typeof(Settings).GetProperty(typed[k, 0]);
                p.SetValue(s, Other(p.GetValue(s)));
            }
        }

        private static SEnumTypeElement[] Colours()
        {
            // Two members with gaps in their values, 1 and 4; the enum tests store 4 and must read
            // back BLUE, and the set setting has one flag per member.
            return new[] { new SEnumTypeElement { id = "RED", val = 1 }, new SEnumTypeElement { id = "BLUE", val = 4 } };
        }

        [Fact]
        public void Collections_KeepTheirOwnValues()
        {
            Engine.Start();
            // a is kept out of a using block, since its collection is deleted through the alias
            // below.
            Settings a = new Settings(Settings.Base);
            // b is copied before the threshold change and c after it, so only c sees the new
            // value.
            using (Settings b = a.Create())
            {
                a.Threshold = Settings.Default.Threshold + 1;
                using (Settings c = a.Create())
                {
                    Assert.Equal(Settings.Default.Threshold + 1, c.Threshold);
                }
                Assert.Equal(Settings.Default.Threshold, b.Threshold);
                Assert.Equal(Settings.Default.Threshold, Settings.Base.Threshold);
                // Each copy gets its own SID.
                Assert.NotEqual(a.SID, b.SID);

                // Assign wraps an existing SID without making a copy, and the two wrappers compare
                // equal with ==.
                Settings alias = Settings.Assign(a.SID);
                Assert.True(alias == a);
                Assert.Equal(a.Threshold, alias.Threshold);
                alias.Dispose();
                // The alias deleted the collection both wrap.
                Assert.Equal(RECERR.API_PARAMETER_ERR, Assert.Throws<SettingException>(() => a.Threshold).rc);
                // Once the native collection is gone, Invalidate marks a as unusable, so SID and
                // Create throw ObjectDisposedException instead of reaching the engine.
                a.Invalidate();
                Assert.False(a.Valid);
                Assert.Throws<ObjectDisposedException>(() => a.SID);
                Assert.Throws<ObjectDisposedException>(() => a.Create());
            }
            // Base must stay valid after Dispose; other tests keep using it.
            Settings.Base.Dispose();
            Assert.True(Settings.Base.Valid);
        }

        [Fact]
        public void Values_ByNameHandleAndSetting_ForEveryType()
        {
            Engine.Start();
            string p = "Tests.Values.";
            // One new setting per type, each with a default and a second, different value. The
            // order matters, because entries 2, 3, 5, 6, 7 and 8 are picked out by index below.
            var cases = new (Setting setting, object value)[]
            {
                (Settings.CreateInteger(p + "Int", STSFLAGS.STSF_NONE, 1), 42),
                (Settings.CreateBool(p + "Bool", STSFLAGS.STSF_NONE, false), true),
                (Settings.CreateDouble(p + "Double", STSFLAGS.STSF_NONE, 0.5), 2.25),
                (Settings.CreateString(p + "String", STSFLAGS.STSF_NONE, "a"), "narrow"),
                (Settings.CreateUnicodeString(p + "UString", STSFLAGS.STSF_NONE, "b"), "wide \u00e9\u4e2d"),
                (Settings.CreateEnum(p + "Enum", STSFLAGS.STSF_NONE, 1, Colours()), 4),
                (Settings.CreateIntegerArray(p + "IntArray", STSFLAGS.STSF_NONE, new[] { 1, 2, 3 }), new[] { 7, 8, 9 }),
                (Settings.CreateBoolArray(p + "BoolArray", STSFLAGS.STSF_NONE, new bool[2]), new[] { true, false }),
                (Settings.CreateDoubleArray(p + "DoubleArray", STSFLAGS.STSF_NONE, new double[2]), new[] { 1.5, -2.5 }),
                (Settings.CreateEnumArray(p + "EnumArray", STSFLAGS.STSF_NONE, new[] { 1, 1 }, Colours()), new[] { 4, 1 }),
                (Settings.CreateSet(p + "Set", STSFLAGS.STSF_NONE, new bool[2], Colours()), new[] { false, true }),
            };
            using (Settings s = Settings.Base.Create())
            {
                foreach (var (setting, value) in cases)
                {
                    // Written by name, then read by handle, by Setting and through the Setting
                    // itself, and all three reads must agree.
                    string name = Settings.GetSettingName(setting.Handle);
                    s[name] = value;
                    Assert.Equal(value, s[setting.Handle]);
                    Assert.Equal(value, s[setting]);
                    Assert.Equal(value, setting.GetValue(s));
                    // Base still holds the default, so the write reached only s; Base is then
                    // written directly and read back by name.
                    Assert.Equal(setting.Default, Settings.Base[name]);
                    setting.SetValue(Settings.Base, value);
                    Assert.Equal(value, Settings.Base[name]);
                }
                Setting ints = cases[6].setting;
                // 5.9 stored in an integer array reads back as 5: the double is truncated, not
                // rounded.
                ints.SetElement(s, 1, 5.9);
                Assert.Equal(5, s[ints.Handle, 1]);
                // The name indexer also takes an element index.
                s["Tests.Values.BoolArray", 1] = true;
                Assert.Equal(true, s[cases[7].setting, 1]);
                Assert.Equal(-2.5, cases[8].setting.GetElement(s, 1));
                Assert.Equal("BLUE", s.GetSymbolic(cases[5].setting));
                Assert.Equal("RED", Settings.GetEnumValues(cases[5].setting)[0].id);

                // A type mismatch through a Setting object throws SettingTypeException, whether
                // writing an int to a string setting or reading a double setting as an integer.
                Assert.Throws<SettingTypeException>(() => s[cases[3].setting] = 5);
                Assert.Throws<SettingTypeException>(() => s.GetInteger(cases[2].setting));
                // A whole-array write must match the length; two items for a three-item array
                // throws.
                Assert.Throws<IncorrectArrayLengthException>(() => s[ints] = new[] { 1, 2 });
                // Index 3 is one past the end of the three-element array.
                Assert.Equal(RECERR.API_INDEX_ERR, Assert.Throws<SettingException>(() => s[ints, 3]).rc);
                // The same integer read through a bare handle fails as SettingException with
                // STSMN_PARAMETER_ERR instead.
                Assert.Equal(RECERR.STSMN_PARAMETER_ERR, Assert.Throws<SettingException>(() => s.GetInteger(cases[2].setting.Handle)).rc);
                // Tests.Values is a branch with no value of its own, so it throws
                // NoSettingException; a name that does not exist throws SettingException with
                // STSMN_NOSETTING_ERR.
                Assert.Throws<NoSettingException>(() => s["Tests.Values"]);
                Assert.Equal(RECERR.STSMN_NOSETTING_ERR, Assert.Throws<SettingException>(() => s["Tests.Values.None"]).rc);
            }
            // Deleting with true also removes every setting created under the branch, as the tree
            // test confirms for its own branch.
            Settings.DeleteSetting(Settings.GetSettingHandle("Tests.Values"), true);
        }

        [Fact]
        public void TypedProperties_WriteAndReadTheirOwnSetting()
        {
            Engine.Start();
            // The plus properties take their handles from the plus start.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecInitPlus("Tests", "CAPI.Tests"));
            using (Settings s = Settings.Base.Create())
            {
                for (int k = 0; k < typed.GetLength(0); ++k)
                {
                    PropertyInfo p = typeof(Settings).GetProperty(typed[k, 0]);
                    object value = Other(p.GetValue(s));
                    p.SetValue(s, value);
                    // Each property must read back its new value, the name indexer must see the
                    // same raw value in s, and Base must not. This ties each property to its own
                    // setting and to this collection only.
                    Assert.Equal(value, p.GetValue(s));
                    Assert.Equal(Raw(value), s[typed[k, 1]]);
                    Assert.NotEqual(Raw(value), Settings.Base[typed[k, 1]]);
                }
                // The structured properties write several settings at once: the thumbnail bit
                // depth, the green dropout weight, and, from HNR_BOXDATA's second and third
                // arguments, box_width and box_space.
                s.ThumbnailImageInfo = new IMG_INFO { BitsPerPixel = 8, Size = new SIZE(32, 16) };
                Assert.Equal(16, s.ThumbnailImageInfo.Size.cy);
                Assert.Equal(8, s["Kernel.Img.Thumbnail.BitsPerPixel"]);
                s.DropoutColorWeights = new RGBWeights(1, 2, 3);
                Assert.Equal(2, s["Kernel.Img.DropoutColor.Green"]);
                s.HNRBoxData = new HNR_BOXDATA(10, 20, 5);
                Assert.Equal(20, s.HNRBoxData.box_width);
                Assert.Equal(5, s["Kernel.Ocr.HNR.box_space"]);
                s.SetBarTypes(BAR_TYPE.QR);
                Assert.Equal(new[] { false, true }, new[] { s.BarTypes[(int)BAR_TYPE.CODE39], s.BarTypes[(int)BAR_TYPE.QR] });
                // SetLanguages clears the other entries: English, whose default is true, reads
                // false after selecting only German.
                s.SetLanguages(LANGUAGES.LANG_GER);
                Assert.Equal(new[] { false, true }, new[] { s.Languages[(int)LANGUAGES.LANG_ENG], s.Languages[(int)LANGUAGES.LANG_GER] });
                // Languages accepts only an array of its full length.
                Assert.Throws<IncorrectArrayLengthException>(() => s.Languages = new bool[3]);
            }
        }

        [Fact]
        public void Defaults_AreRestored()
        {
            Engine.Start();
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecInitPlus("Tests", "CAPI.Tests"));
            using (Settings s = Settings.Base.Create())
            {
                // Starts with every typed property changed.
                ChangeAll(s);
                // Resetting one setting by name leaves the others changed, as Brightness shows.
                s.SetToDefault("Kernel.Img.Binarization.Threshold");
                Assert.Equal(Settings.Default.Threshold, s.Threshold);
                Assert.NotEqual(Settings.Default.Brightness, s.Brightness);
                // A recursive reset of the Kernel.Img branch restores Brightness, while TimeOut,
                // outside that branch, stays changed.
                Settings.SetToDefault(s.SID, Settings.GetSettingHandle("Kernel.Img"), true);
                Assert.Equal(Settings.Default.Brightness, s.Brightness);
                Assert.NotEqual(Settings.Default.TimeOut, s.TimeOut);

                // The loop then checks each DefaultValues property against the default read by
                // name. Each typed property must equal its default exactly when its setting lies
                // under Kernel.
                s.SetKernelToDefault();
                for (int k = 0; k < typed.GetLength(0); ++k)
                {
                    object dflt = typeof(DefaultValues).GetProperty(typed[k, 0]).GetValue(Settings.Default);
                    Assert.Equal(Settings.Default[typed[k, 1]], Raw(dflt));
                    object now = typeof(Settings).GetProperty(typed[k, 0]).GetValue(s);
                    // The plus settings lie outside the kernel.
                    Assert.Equal(typed[k, 1].StartsWith("Kernel."), dflt.Equals(now));
                }
                // RecSetDefaultSettings also restores OutputFormat, one of the plus settings the
                // kernel reset skipped.
                Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecSetDefaultSettings(s.SID));
                Assert.Equal(Settings.Default.OutputFormat, s.OutputFormat);

                Setting languages = new Setting("Kernel.Languages");
                s.SetLanguages(LANGUAGES.LANG_GER);
                // Only the English element returns to its default true, and German stays set,
                // leaving both on.
                s.SetArrayElementToDefault(languages, (int)LANGUAGES.LANG_ENG);
                Assert.Equal(true, languages.GetElementDefault((int)LANGUAGES.LANG_ENG));
                Assert.Equal(new[] { true, true }, new[] { s.Languages[(int)LANGUAGES.LANG_ENG], s.Languages[(int)LANGUAGES.LANG_GER] });
                // The Setting's Default and Settings.Default indexed by that Setting both give the
                // whole default array.
                Assert.Equal(Settings.Default.Languages, languages.Default);
                Assert.Equal(Settings.Default.Languages, Settings.Default[languages]);
            }
        }

        [Fact]
        public void Tree_CreateNavigateCloneDelete()
        {
            Engine.Start();
            // Creating by full name also makes the Tests.Tree branch, which is then looked up; it
            // has no type and is not a setting.
            Settings.CreateInteger("Tests.Tree.A", STSFLAGS.STSF_NONE, 3);
            Setting tree = new Setting(Settings.GetSettingHandle("Tests.Tree"));
            // Children can be created under a Setting by a short name, and Inner goes under a
            // setting that has a value, not only under a branch.
            Setting b = Settings.CreateString(tree, "B", STSFLAGS.STSF_READONLY, "fixed");
            Settings.CreateInteger(b, "Inner", STSFLAGS.STSF_NONE, 1);
            Assert.Equal(STSTYPES.STS_NONE, tree.SettingType);
            Assert.False(tree.IsSetting);
            // By handle, GetChildren gives handles, mapped to names here; by name, it gives full
            // names.
            Assert.Equal(new[] { "Tests.Tree.A", "Tests.Tree.B" },
                Array.ConvertAll(Settings.GetChildren(tree.Handle), Settings.GetSettingName));
            Assert.Equal(new[] { "Tests.Tree.B.Inner" }, Settings.GetChildren("Tests.Tree.B"));
            Assert.True(Settings.IsFlagSet(b, STSFLAGS.STSF_READONLY));
            // A read-only setting refuses writes.
            Assert.Throws<SettingException>(() => Settings.Base.SetString(b, "changed"));
            // Creating A a second time fails with STSMN_PARAMETER_ERR, even with another type.
            Assert.Equal(RECERR.STSMN_PARAMETER_ERR,
                Assert.Throws<SettingException>(() => Settings.CreateDouble(tree, "A", STSFLAGS.STSF_NONE, 1)).rc);

            Settings.Base["Tests.Tree.A"] = 9;
            // The clone records A as its original, takes Base's current 9 as its value, and keeps
            // A's default of 3.
            Settings.Clone("Tests.Tree.A", "Tests.Tree.C");
            Assert.Equal("Tests.Tree.A", Settings.GetOriginal("Tests.Tree.C"));
            Assert.Equal(9, Settings.Base["Tests.Tree.C"]);
            Assert.Equal(3, Settings.Default["Tests.Tree.C"]);

            // Deleting a setting that has children leaves a branch.
            Settings.DeleteSetting(b);
            Assert.False(Settings.IsSetting(b.Handle));
            Assert.True(Settings.IsSetting("Tests.Tree.B.Inner"));
            Settings.DeleteSetting("Tests.Tree.C");
            Assert.Throws<SettingException>(() => Settings.GetSetting("Tests.Tree.C"));
            // A recursive delete removes the branch with A, so A's name no longer resolves.
            Settings.DeleteSetting(tree, true);
            Assert.Throws<SettingException>(() => Settings.GetSettingHandle("Tests.Tree.A"));
        }

        [Fact]
        public void Copy_OneSettingOrASubtree()
        {
            Engine.Start();
            using (Settings src = Settings.Base.Create())
            using (Settings dst = Settings.Base.Create())
            {
                src.Threshold = 3;
                src.Brightness = 4;
                src.TimeOut = 5;
                // Copying by name moves only that setting, so dst's Brightness stays at its
                // default.
                Settings.Copy("Kernel.Img.Binarization.Threshold", src, dst);
                Assert.Equal(3, dst.Threshold);
                Assert.Equal(Settings.Default.Brightness, dst.Brightness);

                // With a branch and true, the whole Kernel.Img subtree is copied, bringing
                // Brightness but not TimeOut, which lies outside it.
                src.CopyTo(new Setting(Settings.GetSettingHandle("Kernel.Img")), dst, true);
                Assert.Equal(4, dst.Brightness);
                Assert.Equal(Settings.Default.TimeOut, dst.TimeOut);

                // Base takes 5 from src, then the default back from dst, which never received
                // TimeOut, leaving Base as it started.
                Settings.Base.CopyFrom("Kernel.TimeOut", src, false);
                Assert.Equal(5u, Settings.Base.TimeOut);
                Settings.Base.CopyFrom("Kernel.TimeOut", dst, false);
                Assert.Equal(Settings.Default.TimeOut, Settings.Base.TimeOut);
            }
        }

        [Fact]
        public void Files_SaveChangeLoad()
        {
            Engine.Start();
            // A fresh directory, deleted in finally even when an assertion fails.
            string dir = Path.Combine(Path.GetTempPath(), "CAPI.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string file = Path.Combine(dir, "settings.txt"), all = Path.Combine(dir, "all.txt");
                using (Settings s = Settings.Base.Create())
                {
                    s.RotationMode = IMG_ROTATE.ROT_LEFT;
                    // Holds '=', a backslash and a newline, and must still load back unchanged.
                    s.LanguagesPlus = "a=b\\c\nd";
                    s.JPGGrayQualityMult = 0.1;
                    s.Save(file);
                    // RecSaveSettings must write more lines than Save, which for its part wrote
                    // the rotation as name=symbol.
                    Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecSaveSettings(s.SID, all));
                    Assert.Contains("Kernel.Img.Rotation=ROT_LEFT", File.ReadAllLines(file));
                    Assert.True(File.ReadAllLines(all).Length > File.ReadAllLines(file).Length);

                    // Resetting before the load shows the values come from the file.
                    s.SetKernelToDefault();
                    s.Load(file);
                    Assert.Equal(IMG_ROTATE.ROT_LEFT, s.RotationMode);
                    Assert.Equal("a=b\\c\nd", s.LanguagesPlus);
                    Assert.Equal(0.1, s.JPGGrayQualityMult);

                    Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecSetDefaultSettings(s.SID));
                    Assert.Equal(Settings.Default.RotationMode, s.RotationMode);
                    // The plus load brings back the rotation that RecSetDefaultSettings had reset.
                    Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecLoadSettings(s.SID, all));
                    Assert.Equal(IMG_ROTATE.ROT_LEFT, s.RotationMode);

                    // A missing file gives IMF_FILE_ERR and an unknown enum symbol gives
                    // IMF_FORMAT_ERR, and the failed load leaves the rotation unchanged.
                    Assert.Equal(RECERR.IMF_FILE_ERR, Assert.Throws<SettingException>(() => s.Load(Path.Combine(dir, "none.txt"))).rc);
                    File.WriteAllText(file, "Kernel.Img.Rotation=SIDEWAYS\n");
                    Assert.Equal(RECERR.IMF_FORMAT_ERR, Assert.Throws<SettingException>(() => s.Load(file)).rc);
                    Assert.Equal(IMG_ROTATE.ROT_LEFT, s.RotationMode);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
