/*
 * Xunit tests for scanning through the Settings wrapper and the RecAPI scan calls. They cover
 * finding and selecting the single scanner, reading the capability masks, and setting and reading
 * back scan options. They also scan to a file and read the page back, stop a feeder run from the
 * callback, and check that bad names, counts and values are refused. Tests that scan get their
 * collection from ScanSession, which runs StartScanner. The static scanStarted flag is shared by
 * every test in the class, so the not-yet-started checks run only for whichever test starts the
 * scanner first.
 */
using System;
using System.IO;
using OmniPageCSDK.ArgTypes;
using OmniPageCSDK.CAPI;
using Xunit;

namespace CAPI.Tests
{
    public class ScannerTests
    {
        /// <summary>
        /// Static so it lasts across tests; once kRecScanInit has succeeded, later calls to
        /// StartScanner skip the checks that expect the interface not yet started.
        /// </summary>
        private static bool scanStarted;

        /// <summary>
        /// Starts the scanner interface as a caller does once; the first start in the run first
        /// finds the interface missing and the scanner not ready.
        /// </summary>
        private static void StartScanner(Settings settings)
        {
            Engine.Start();
            if (!scanStarted)
            {
                Assert.False(settings.ScannerIsInterfaceReady);
                Assert.False(settings.ScannerIsReady);
                // Before kRecScanInit, a scan request is expected to return RSD_NOCARD, with no
                // callback passed.
                Assert.Equal(RECERR.RSD_NOCARD, RecAPI.kRecScanPages(settings.SID, "none.bmp", IMF_FORMAT.BMP_UNCOMPRESSED, null));
                // kRecScanInit gets nulls and a zero SCAN_INI value; only the REC_OK result is
                // checked.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecScanInit(null, (SCAN_INI)0, null));
                scanStarted = true;
            }
            // Checked on every call, first or not, so each caller confirms the interface is up.
            Assert.True(settings.ScannerIsInterfaceReady);
        }

        /// <summary>
        /// A new collection with the scanner started and selected, scanning at 100 dpi.
        /// </summary>
        private static Settings ScanSession()
        {
            Engine.Start();
            // A copy of Base, so the selection and resolution set below go into this collection;
            // callers dispose it with using.
            Settings settings = new Settings(Settings.Base);
            StartScanner(settings);
            // Takes the first entry; FindAndSelectScanner expects exactly one.
            settings.ScannerSelected = Settings.AllScanners[0];
            settings.ScannerResolution = 100;
            return settings;
        }

        /// <summary>
        /// Scan callback that records each call as "page:code " and counts calls. Returning 1 asks
        /// the scan to stop and 0 lets it go on. With stopAfter 2, the first call makes pages 1 and
        /// returns 0, and the second makes pages 2 and returns 1, ending the run.
        /// </summary>
        private class PageCounter : ONETOUCH_CB
        {
            public int pages;
            /// <summary>
            /// Left at int.MaxValue, the callback never asks to stop.
            /// </summary>
            public int stopAfter = int.MaxValue;
            public string calls = "";

            public override int OneTouchCallBack(int nPage, RECERR rc, IntPtr context)
            {
                // Each entry ends in a space, so a single page 0 scanned with code 0 gives "0:0 ".
                calls += nPage + ":" + (int)rc + " ";
                pages++;
                return pages >= stopAfter ? 1 : 0;
            }
        }

        [Fact]
        public void FindAndSelectScanner()
        {
            Engine.Start();
            string[] all = Settings.AllScanners;
            // Exactly one scanner is expected to be present.
            Assert.Single(all);
            using (Settings settings = new Settings(Settings.Base))
            {
                StartScanner(settings);
                // Both wizard calls, plain and by name with the first scanner, are only checked
                // for REC_OK; the collection's Scanners list must still equal AllScanners
                // afterwards.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecScannerWizard("Tests"));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecScannerWizardByName(all[0], "Tests", true));
                Assert.Equal(all, settings.Scanners);

                settings.ScannerSelected = all[0];
                Assert.Equal(all[0], settings.ScannerSelected);
                // Once selected, the scanner reports ready, and Scanner gives back the same name.
                Assert.True(settings.ScannerIsReady);
                Assert.Equal(all[0], settings.Scanner);
                string[] names = { settings.ScannerManufacturer, settings.ScannerModel, settings.ScannerVersion };
                Assert.All(names, n => Assert.False(string.IsNullOrEmpty(n)));
                // All three strings must be non-empty and pairwise different, so one property
                // returning another's value would fail here.
                Assert.Equal(3, new System.Collections.Generic.HashSet<string>(names).Count);
                settings.ScannerSetBySettings();
            }
        }

        [Fact]
        public void ScanSettingsSetAndReadBack()
        {
            Engine.Start();
            using (Settings settings = new Settings(Settings.Base))
            {
                // The paper source, duplex, orientation and bit-depth masks must match exactly.
                // Resolution only has to include 300 and 600, and start mode and dropout must
                // offer nothing.
                Assert.Equal(RSDPS.PS_FLATBED | RSDPS.PS_ADF, settings.ScannerPaperSourceCapability);
                Assert.Equal(RSDDX.DX_SIMPLEX | RSDDX.DX_DUPLEX, settings.ScannerDuplexCapability);
                Assert.Equal(RSDOR.OR_PORTRAIT | RSDOR.OR_LANDSCAPE, settings.ScannerOrientationCapability);
                Assert.Equal(RSDII.BPS_1 | RSDII.BPS_8 | RSDII.BPS_24, settings.ScannerBitsPerSampleCapability);
                Assert.True(settings.ScannerResolutionCapability.HasFlag(RSDRS.RS_300 | RSDRS.RS_600));
                Assert.Equal((RSDST)0, settings.ScannerStartModeCapability);
                Assert.Equal((RSDLC)0, settings.ScannerDropoutCapability);

                settings.ScannerPaperSource = RSDPS.PS_ADF;
                settings.ScannerDuplex = RSDDX.DX_DUPLEX;
                settings.ScannerOrientation = RSDOR.OR_LANDSCAPE;
                settings.ScannerBitsPerSample = RSDII.BPS_24;
                settings.ScannerResolution = 600;
                settings.ScannerStartMode = 0;
                settings.ScannerDropout = 0;
                settings.ScannerIgnoreErrors = true;
                settings.ScannerParamSource = false;
                settings.ScannerBrightnessValue = 51;
                settings.ScannerContrastPercentage = 40;
                Assert.Equal(RSDPS.PS_ADF, settings.ScannerPaperSource);
                Assert.Equal(RSDDX.DX_DUPLEX, settings.ScannerDuplex);
                Assert.Equal(RSDOR.OR_LANDSCAPE, settings.ScannerOrientation);
                Assert.Equal(RSDII.BPS_24, settings.ScannerBitsPerSample);
                Assert.Equal(600u, settings.ScannerResolution);
                Assert.True(settings.ScannerIgnoreErrors);
                Assert.False(settings.ScannerParamSource);
                Assert.Equal(51u, settings.ScannerBrightnessValue);
                // Brightness is set as a raw value and read as a percentage by integer division,
                // which truncates: were the maximum 200, 51 * 100 / 200 = 25.5 would read as 25.
                Assert.Equal(51u * 100 / settings.ScannerBrightnessMaxValue, settings.ScannerBrightnessPercentage);
                Assert.Equal(40u, settings.ScannerContrastPercentage);
                // Contrast goes the other way, percentage to raw value, rounded to nearest by
                // adding 50 before dividing: were the maximum 255, (40 * 255 + 50) / 100 = 10250 /
                // 100 = 102.
                Assert.Equal((40u * settings.ScannerContrastMaxValue + 50) / 100, settings.ScannerContrastValue);

                SIZE legal = settings.ScannerStandardPaperSize(RSDPP.PP_LEGAL);
                // The paper source was set to ADF above, so ScannerSize must report the feeder
                // size.
                Assert.Equal(settings.ScannerADFSize, settings.ScannerSize);
                settings.ScannerPaperSize = legal;
                Assert.Equal(legal, settings.ScannerPaperSize);
                // Setting a paper size resets the area to the whole sheet, from the origin to cx
                // by cy.
                Assert.Equal(new RECT { right = legal.cx, bottom = legal.cy }, settings.ScannerArea);
                RECT area = new RECT { left = 1000, top = 2000, right = 5000, bottom = 8000 };
                settings.ScannerArea = area;
                Assert.Equal(area, settings.ScannerArea);

                // Flatbed: A4 and Letter upright only, A5 both ways; Legal and A3 do not fit.
                RSDPP[] sizes;
                RSDPO[] orientations;
                // The out overload returns the sizes and a parallel array holding one orientation
                // mask per size.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetScannerSizesSupported(settings.SID, out sizes, out orientations, RSDPS.PS_FLATBED));
                Assert.Equal(new[] { RSDPP.PP_A4, RSDPP.PP_A5, RSDPP.PP_LETTER }, sizes);
                Assert.Equal(new[] { RSDPO.PO_PORTRAIT, RSDPO.PO_PORTRAIT | RSDPO.PO_LANDSCAPE, RSDPO.PO_PORTRAIT }, orientations);
                RSDPP[] two = new RSDPP[2];
                RSDPO[] three = new RSDPO[3];
                // Here the sizes array has room for two, and only the first two feeder sizes come
                // back.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetScannerSizesSupported(settings.SID, two, three, RSDPS.PS_ADF));
                Assert.Equal(new[] { RSDPP.PP_A4, RSDPP.PP_A5 }, two);
                UIntPtr one = (UIntPtr)1;
                // The ref count goes in as how many entries to fill and comes back as how many
                // were written: asking for 1 yields 1.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetScannerSizesSupported(settings.SID, ref one, two, three, RSDPS.PS_ADF));
                Assert.Equal(1u, (uint)one);
                // With the flag false, A5 is accepted on the flatbed and A4 is not, in line with
                // the orientation masks above.
                Assert.True(settings.ScannerIsPaperSizeSupported(RSDPP.PP_A5, false, RSDPS.PS_FLATBED));
                Assert.False(settings.ScannerIsPaperSizeSupported(RSDPP.PP_A4, false, RSDPS.PS_FLATBED));
                Assert.True(settings.ScannerIsPaperSizeSupported(RSDPP.PP_LEGAL, true, RSDPS.PS_ADF));

                // Restores the defaults this test depends on: flatbed, 300 dpi, 1 bit, default
                // brightness and A4 paper.
                settings.ScannerSetToDefault();
                Assert.Equal(RSDPS.PS_FLATBED, settings.ScannerPaperSource);
                Assert.Equal(300u, settings.ScannerResolution);
                Assert.Equal(RSDII.BPS_1, settings.ScannerBitsPerSample);
                Assert.Equal(settings.ScannerBrightnessDefaultValue, settings.ScannerBrightnessValue);
                Assert.Equal(settings.ScannerStandardPaperSize(RSDPP.PP_A4), settings.ScannerPaperSize);
            }
        }

        [Fact]
        public void ScanPagesWritesBlankPagesOfTheSetSize()
        {
            // A GUID in the name keeps a file left by another run from being read back; the file
            // is deleted after the using block.
            string file = Path.Combine(Path.GetTempPath(), "scan-" + Guid.NewGuid().ToString("N") + ".bmp");
            using (Settings settings = ScanSession())
            {
                // These two go on top of ScanSession's 100 dpi; the page read back below must
                // carry all three.
                settings.ScannerBitsPerSample = RSDII.BPS_8;
                settings.ScannerPaperSize = settings.ScannerStandardPaperSize(RSDPP.PP_A5);
                PageCounter counter = new PageCounter();
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecScanPages(settings.SID, file, IMF_FORMAT.BMP_UNCOMPRESSED, counter));
                // With the default flatbed source, one page arrives, so there is one callback, for
                // page 0 with code 0.
                Assert.Equal("0:0 ", counter.calls);

                IntPtr hIFile;
                IMG_INFO info;
                IMF_FORMAT format;
                // The file is opened, read and closed before the value checks, so a failing check
                // does not leave the handle open.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecOpenImgFile(file, out hIFile, false));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetImgFilePageInfo(settings.SID, hIFile, 0, out info, out format));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecCloseImgFile(hIFile));
                Assert.Equal(IMF_FORMAT.BMP_UNCOMPRESSED, format);
                // A5 is 148 by 210 mm, about 5.83 by 8.27 inches, so at 100 dpi with fractions
                // dropped the blank page is 582 by 826 pixels.
                Assert.Equal(582, info.Size.cx);
                Assert.Equal(826, info.Size.cy);
                Assert.Equal(100, info.DPI.cx);
                Assert.Equal(8, info.BitsPerPixel);
            }
            File.Delete(file);
        }

        [Fact]
        public void FeederScansEverySheetUntilTheCallbackStops()
        {
            // TIFF rather than BMP, so the several sheets of a feeder run fit in one file.
            string file = Path.Combine(Path.GetTempPath(), "scan-" + Guid.NewGuid().ToString("N") + ".tif");
            using (Settings settings = ScanSession())
            {
                settings.ScannerPaperSource = RSDPS.PS_ADF;
                settings.ScannerDuplex = RSDDX.DX_DUPLEX;
                PageCounter all = new PageCounter();
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecScanPages(settings.SID, file, IMF_FORMAT.TIFF_UNCOMPRESSED, all));
                // A full duplex feeder run is expected to call back six times.
                Assert.Equal(6, all.pages);
                // The second call returns 1, which must end the run at two pages, and the run
                // still returns REC_OK, so stopping early is not an error.
                PageCounter stopped = new PageCounter { stopAfter = 2 };
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecScanPages(settings.SID, file, IMF_FORMAT.TIFF_UNCOMPRESSED, stopped));
                Assert.Equal(2, stopped.pages);
            }
            File.Delete(file);
        }

        [Fact]
        public void SelectingAnUnknownScannerThrowsScannerNotAvailable()
        {
            Engine.Start();
            using (Settings settings = new Settings(Settings.Base))
            {
                // An unknown name throws ScannerNotAvailable rather than SettingException.
                Assert.Throws<ScannerNotAvailable>(() => settings.ScannerSelected = "No such scanner");
            }
        }

        [Fact]
        public void SizesSupportedWithACountLargerThanTheArraysThrows()
        {
            Engine.Start();
            // A count of 3 fits the sizes array but not the two-slot orientation array, so the
            // wrapper throws ArgumentOutOfRangeException instead of returning an error code.
            UIntPtr size = (UIntPtr)3;
            Assert.Throws<ArgumentOutOfRangeException>(() =>
                RecAPI.kRecGetScannerSizesSupported(Settings.Base.SID, ref size, new RSDPP[3], new RSDPO[2], RSDPS.PS_FLATBED));
        }

        [Fact]
        public void SettingsOutsideTheCapabilitiesAreRefused()
        {
            Engine.Start();
            using (Settings settings = new Settings(Settings.Base))
            {
                // 250 dpi is not supported, and the refusal carries API_PARAMETER_ERR in rc. Bits
                // per sample takes one value, not a mask of two, and a percentage above 100 is
                // refused.
                Assert.Equal(RECERR.API_PARAMETER_ERR, Assert.Throws<SettingException>(() => settings.ScannerResolution = 250).rc);
                Assert.Throws<SettingException>(() => settings.ScannerBitsPerSample = RSDII.BPS_1 | RSDII.BPS_8);
                Assert.Throws<SettingException>(() => settings.ScannerBrightnessPercentage = 101);
                // Legal is longer than the flatbed; an area must lie in the paper.
                Assert.Throws<SettingException>(() => settings.ScannerPaperSize = settings.ScannerStandardPaperSize(RSDPP.PP_LEGAL));
                Assert.Throws<SettingException>(() => settings.ScannerArea = new RECT { right = 9000, bottom = 100 });
                // On the feeder, Legal is accepted. Switching back to the flatbed then shrinks the
                // paper to the flatbed size instead of refusing the change.
                settings.ScannerPaperSource = RSDPS.PS_ADF;
                settings.ScannerPaperSize = settings.ScannerStandardPaperSize(RSDPP.PP_LEGAL);
                settings.ScannerPaperSource = RSDPS.PS_FLATBED;
                Assert.Equal(settings.ScannerFlatbedSize, settings.ScannerPaperSize);
            }
        }
    }
}
