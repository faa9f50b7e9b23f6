/*
 * Covers engine-wide behaviour through both the Settings wrapper and the raw RecAPI and RecAPIPlus
 * calls: restart, version, module, language, training-file and thread-count information, and the
 * last-error record a failed call leaves. Each test first calls Engine.Start, then works on the
 * shared Settings.Base or on a child collection from Create that its using block disposes. The
 * restart test ends with the engine initialised again, which matters because Engine.Start's flag
 * stays set and will not initialise it a second time.
 */
using System.Runtime.InteropServices;
using OmniPageCSDK.ArgTypes;
using OmniPageCSDK.CAPI;
using Xunit;

namespace CAPI.Tests
{
    public class EngineTests
    {
        [Fact]
        public void StartStop_RestartKeepsHandlesAndStartsFromDefaults()
        {
            Engine.Start();
            // Moves Brightness 7 away from its default, so the check after the restart shows
            // whether the value was reset or kept.
            Settings.Base.Brightness = Settings.Default.Brightness + 7;

            // The assertion after this quit and init expects the default value, so a restart drops
            // changes made before kRecQuit.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecQuit());
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecInit("Tests", "CAPI.Tests"));
            // The handles resolved at the first start still reach their settings.
            Assert.Equal(Settings.Default.Brightness, Settings.Base.Brightness);

            // The Plus pair must restart just as cleanly, and a collection created afterwards must
            // still accept writes.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecQuitPlus());
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecInitPlus("Tests", "CAPI.Tests"));
            using (Settings s = Settings.Base.Create())
            {
                s.OutputLevel = OUTPUTLEVEL.OL_PAGE;
                Assert.Equal(OUTPUTLEVEL.OL_PAGE, s.OutputLevel);
                // The indexer reads the raw setting by name, which shows that the OutputLevel
                // property is stored under APIPlus.Output.OutputLevel as its int value.
                Assert.Equal((int)OUTPUTLEVEL.OL_PAGE, s["APIPlus.Output.OutputLevel"]);
            }
        }

        [Fact]
        public void Information_ComesFromTheEngineAndItsSettings()
        {
            Engine.Start();
            Assert.Equal("", Settings.SerialNumber);
            int version = Settings.Version;
            KRECMODULEINFO[] modules = Settings.ModulesInfo;
            Assert.Contains(modules, m => m.ModuleID == (int)MODULEID.MID_STSMN);
            // Each module's version string is derived from the integer version. For example, 1905
            // gives "19.5", because version % 100 is not zero-padded.
            Assert.All(modules, m => Assert.Equal(version / 100 + "." + version % 100, Marshal.PtrToStringAnsi(m.Version)));

            // UILanguage is set on the static Settings and must be visible through kRecGetUILang.
            // It is restored afterwards so the change does not carry into later tests.
            Settings.UILanguage = "GER";
            string lang;
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetUILang(out lang));
            Assert.Equal("GER", lang);
            Settings.UILanguage = Settings.Default.UILanguage;

            using (Settings s = Settings.Base.Create())
            {
                string value, training;
                // The value set on the child collection reads back through both the generic string
                // getter and the dedicated getter. Settings.Base keeps its default, so the change
                // stays in s.
                s.TrainingFileName = "fonts.trn";
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetStringSetting(s.SID, "Kernel.OcrMgr.Training.FileName", out value));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetTrainingFileName(s.SID, out training));
                Assert.Equal("fonts.trn", value);
                Assert.Equal("fonts.trn", training);
                Assert.Equal(Settings.Default.TrainingFileName, Settings.Base.TrainingFileName);

                int count;
                // A thread count set by either the RecAPIPlus call or the property reads back
                // through the other. A negative count is rejected with API_PARAMETER_ERR.
                Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecSetOCRThreadCount(s.SID, 3));
                Assert.Equal(3, s.OCRThreadCount);
                s.OCRThreadCount = 5;
                Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetOCRThreadCount(s.SID, out count));
                Assert.Equal(5, count);
                Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPIPlus.RecSetOCRThreadCount(s.SID, -1));
            }
        }

        [Fact]
        public void LastError_DescribesTheFailedCall()
        {
            Engine.Start();
            // For an unknown name, GetSetting throws a SettingException that carries the engine's
            // return code in rc.
            SettingException e = Assert.Throws<SettingException>(() => Settings.GetSetting("No.Such.Setting"));
            Assert.Equal(RECERR.STSMN_NOSETTING_ERR, e.rc);

            // The failure is also kept as the last error. Every kRecGetLastError overload returns
            // that same code, and their text and XML agree with Settings.LastError.
            Assert.Equal(RECERR.STSMN_NOSETTING_ERR, Settings.LastErrorCode);
            Error last = Settings.LastError;
            Assert.Equal(RECERR.STSMN_NOSETTING_ERR, last.code);
            Assert.Contains("No.Such.Setting", last.description);
            int ext;
            string text, xml;
            Assert.Equal(RECERR.STSMN_NOSETTING_ERR, RecAPI.kRecGetLastError(out ext, out text, out xml));
            Assert.Contains(((int)RECERR.STSMN_NOSETTING_ERR).ToString(), xml);
            Assert.Equal(RECERR.STSMN_NOSETTING_ERR, RecAPI.kRecGetLastError(out text));
            Assert.Equal(last.description, text);
            Assert.Equal(RECERR.STSMN_NOSETTING_ERR, RecAPI.kRecGetLastError(out ext));
            Assert.Equal(RECERR.STSMN_NOSETTING_ERR, RecAPI.kRecGetLastErrorEx(out xml));

            // ErrorInfo classifies codes: errors, warnings and REC_OK map to RCI_ERROR,
            // RCI_WARNING and RCI_OK, and symbolic holds the enum name.
            ErrorInfo info = Settings.ErrorInfo(e.rc);
            Assert.Equal(RETCODEINFO.RCI_ERROR, info.info);
            Assert.Equal("STSMN_NOSETTING_ERR", info.symbolic);
            Assert.Equal(RETCODEINFO.RCI_WARNING, Settings.ErrorInfo(RECERR.CHR_NOMORE_WARN).info);
            Assert.Equal(RETCODEINFO.RCI_OK, Settings.ErrorInfo(RECERR.REC_OK).info);
            // The UI-text call succeeds by itself, and its text ends with the passed string
            // preceded by a space.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetErrorUIText(e.rc, 0, "No.Such.Setting", out text));
            Assert.EndsWith(" No.Such.Setting", text);

            // A successful setter resets the last error code to REC_OK, so the record only
            // describes the most recent call.
            Settings.Base.Brightness = Settings.Base.Brightness;
            Assert.Equal(RECERR.REC_OK, Settings.LastErrorCode);
        }
    }
}
