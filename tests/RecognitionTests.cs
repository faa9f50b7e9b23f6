/*
 * Runs recognition end to end on small synthetic pages whose letters are preset with
 * kRecSetLetters, then checks what the engine reports back: letters, zone text, statistics, text
 * files and batch results. Most tests work on collection 0; the progress and statistics tests
 * create a collection from Settings.Base. The nested classes subclass the engine's callback types
 * (check word, progress monitor, one-touch and I/O streams) and record what the engine passes
 * them, and the tests compare those records. Each page is freed with kRecFreeImg, and each folder
 * from NewDir is deleted at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using OmniPageCSDK.ArgTypes;
using OmniPageCSDK.CAPI;
using SkiaSharp;
using Xunit;

namespace CAPI.Tests
{
    public class RecognitionTests
    {
        /// <summary>
        /// Collection 0 is used directly by most tests, so a callback set on it here stays for
        /// later tests unless it is removed, as the progress test below does.
        /// </summary>
        const int sid = 0;

        // A 24 bpp page, left half grey 40, right half grey 200.
        static IntPtr NewPage()
        {
            // Three bytes per pixel with no padding, so the stride is 600 and the buffer 60,000
            // bytes. Each pixel's three channels get the same value: 40 for x below 100, and 200
            // from 100 on.
            int w = 200, h = 100, stride = w * 3;
            byte[] px = new byte[stride * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    px[y * stride + x * 3] = px[y * stride + x * 3 + 1] = px[y * stride + x * 3 + 2] = (byte)(x < w / 2 ? 40 : 200);
            return Engine.LoadPage(sid, w, h, 24, stride, px);
        }

        /// <summary>
        /// Every letter sits at top 40 and is 10 by 20 pixels, so letters placed 10 apart touch.
        /// color is an index into the letter palette, and size is the font size that later appears
        /// in the font face string.
        /// </summary>
        static LETTER L(char code, int x, LETTERINFO info = LETTERINFO.LI_NONE, uint color = 0, int size = 12, uint err = 0)
        {
            return new LETTER { left = x, top = 40, width = 10, height = 20, code = code, info = info, ndxColor = color, fontSize = size, err = err };
        }

        // Page with letters "ab" in the left half and "cd" in the right half, two words.
        static IntPtr PageAbCd(LETTERINFO last = LETTERINFO.LI_NONE)
        {
            IntPtr page = NewPage();
            // a and b at x 10 and 20 lie in the dark half; c and d at 110 and 120 lie in the light
            // half with color index 1. LI_WORDSTART on a and c makes two words, and d is 10 point
            // and carries the caller's flag, such as LI_LINEEND to end the line.
            LETTER[] letters = { L('a', 10, LETTERINFO.LI_WORDSTART), L('b', 20), L('c', 110, LETTERINFO.LI_WORDSTART, 1), L('d', 120, last, 1, 10) };
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetLetters(LETTERSTRENGTH.LS_RECOGNIZED, page, IMAGEINDEX.II_CURRENT, letters));
            return page;
        }

        /// <summary>
        /// The zone spans the full page height from left to right; userdata 7 and section "sect"
        /// come back to the check-word callback with each word.
        /// </summary>
        static void InsertZone(IntPtr page, int left, int right, int n, CHECKWORD_CB check = null)
        {
            ZONE zone = new ZONE { rectBBox = new RECT { left = left, top = 0, right = right, bottom = 100 }, type = ZONETYPE.WT_FLOW, userdata = 7, chk_fn = check, chk_sect = "sect" };
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecInsertZone(page, IMAGEINDEX.II_CURRENT, zone, n));
        }

        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "recog-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Reads the zero-terminated string that starts at ndx in a packed char array, which is how
        /// font face entries are laid out; it stops at the first '\0' or at the end of the array.
        /// </summary>
        static string Str(char[] s, uint ndx)
        {
            return new string(s.Skip((int)ndx).TakeWhile(c => c != '\0').ToArray());
        }

        [Fact]
        public void Letters_AfterRecognition_CarryChoicesSuggestionsFontFacesAndPalette()
        {
            Engine.Start();
            IntPtr page = PageAbCd();
            // The letters were preset, so recognition keeps their codes and fills in the zone,
            // choice, suggestion and font face indexes.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(sid, page));

            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetLetters(page, IMAGEINDEX.II_CURRENT, out LETTER[] letters));
            Assert.Equal("abcd", new string(letters.Select(l => l.code).ToArray()));
            Assert.All(letters, l => Assert.Equal(0, l.zone));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetLetterPalette(page, out uint[] palette));
            // The palette holds one RGB value per color index: 0x282828 is grey 40 and 0xC8C8C8 is
            // grey 200, the halves under letters with index 0 and 1.
            Assert.Equal(new uint[] { 0x282828, 0xC8C8C8 }, palette);

            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetChoiceStr(page, out char[] choices));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetSuggestionStr(page, out char[] suggestions));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetFontFaceStr(page, out char[] faces));
            // Each letter has one choice, itself; its suggestion is the whole word it belongs to,
            // and its font face entry follows its font size.
            Assert.Equal(new[] { "a", "b", "c", "d" }, letters.Select(l => RecAPI.GETALLALTERNATIVES(choices, l.ndxChoices, l.cntChoices).Single()));
            Assert.Equal(new[] { "ab", "ab", "cd", "cd" }, letters.Select(l => RecAPI.GETALLALTERNATIVES(suggestions, l.ndxSuggestions, l.cntSuggestions).Single()));
            Assert.Equal(new[] { "12pt", "12pt", "12pt", "10pt" }, letters.Select(l => Str(faces, l.ndxFontFace)));
            RecAPI.kRecFreeImg(page);
        }

        [Fact]
        public void OCRZoneText_OfEachZone_IsItsLetters()
        {
            Engine.Start();
            // LI_LINEEND on d ends the right zone's text with a newline, while the left zone's
            // text has none.
            IntPtr page = PageAbCd(LETTERINFO.LI_LINEEND);
            InsertZone(page, 0, 100, 0);
            InsertZone(page, 100, 200, 1);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(sid, page));

            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneText(sid, page, 0, out string left));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneText(sid, page, 1, out string right));
            Assert.Equal("ab", left);
            Assert.Equal("cd\n", right);
            // There are only two OCR zones, so index 2 is an index error.
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPI.kRecGetOCRZoneText(sid, page, 2, out string _));
            RecAPI.kRecFreeImg(page);
        }

        [Fact]
        public void OCRZoneText_BeforeRecognition_HasNoZone()
        {
            Engine.Start();
            IntPtr page = PageAbCd();
            // There are no OCR zones before recognition, so even index 0 is an index error, and
            // the text stays null.
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPI.kRecGetOCRZoneText(sid, page, 0, out string text));
            Assert.Null(text);
            RecAPI.kRecFreeImg(page);
        }

        /// <summary>
        /// Records each word with its section and userdata, then answers 0 for cd and 1 for any
        /// other word.
        /// </summary>
        class Words : CHECKWORD_CB
        {
            public List<string> seen = new List<string>();

            public override int CheckWordCallBack(string word, string section, int userdata)
            {
                seen.Add(word + "/" + section + "/" + userdata);
                return word == "cd" ? 0 : 1;
            }
        }

        [Fact]
        public void Recognize_CallsCheckWordPerWord_AndMarksRefusedWordsSuspect()
        {
            Engine.Start();
            IntPtr page = PageAbCd();
            Words words = new Words();
            InsertZone(page, 0, 200, 0, words);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(sid, page));

            // The callback runs once per word in reading order, with the zone's chk_sect and
            // userdata; cd, answered 0, gets RE_SUSPECT_WORD on both of its letters.
            Assert.Equal(new[] { "ab/sect/7", "cd/sect/7" }, words.seen);
            RecAPI.kRecGetLetters(page, IMAGEINDEX.II_CURRENT, out LETTER[] letters);
            Assert.Equal(new[] { 0u, 0u, RecAPI.RE_SUSPECT_WORD, RecAPI.RE_SUSPECT_WORD }, letters.Select(l => l.err));

            // A restart forgets the check-word callback and the progress monitor.
            Progress progress = new Progress();
            // After the restart, neither the earlier callback nor the monitor set just before it
            // is called: the counts stay at 2 and 0.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetCBProgMon(sid, progress));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecQuitPlus());
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecInitPlus("Tests", "CAPI.Tests"));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(sid, page));
            Assert.Equal((2, 0), (words.seen.Count, progress.seen.Count));
            RecAPI.kRecFreeImg(page);
        }

        /// <summary>
        /// Records every percentage it is shown and returns answer: 0 lets recognition go on, and a
        /// nonzero answer stops it, as ProgressMonitor_AnsweringNonzero_StopsRecognition shows.
        /// </summary>
        class Progress : PROGMON_CB
        {
            public List<int> seen = new List<int>();
            public int answer;

            public override int ProgressMonitorCallBack(int percent, IntPtr context)
            {
                seen.Add(percent);
                return answer;
            }
        }

        [Fact]
        public void ProgressMonitor_SeesRisingPercentages_UntilRemoved()
        {
            Engine.Start();
            IntPtr page = PageAbCd();
            Progress progress = new Progress();
            int deleted;
            // The collection is separate, so the monitor is attached only here, and what happens
            // to it on disposal can be tested.
            using (Settings settings = Settings.Base.Create())
            {
                InsertZone(page, 0, 100, 0);
                InsertZone(page, 100, 200, 1);
                settings.ProgressMonitor = progress;
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(settings.SID, page));
                // This two-zone page yields three reports: 0, 50 and 100.
                Assert.Equal(new[] { 0, 50, 100 }, progress.seen);

                // A null monitor removes the monitor, so the next recognition adds nothing to the
                // three reports.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetCBProgMon(settings.SID, null));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(settings.SID, page));
                Assert.Equal(3, progress.seen.Count);
                // The monitor is set again just before disposal, so the check below shows that
                // deleting the collection drops it.
                settings.ProgressMonitor = progress;
                deleted = settings.SID;
            }
            // Deleting the collection forgot its monitor.
            RecAPI.kRecRecognize(deleted, page);
            // The result of recognizing with the deleted collection is not checked; only the
            // monitor's count matters.
            Assert.Equal(3, progress.seen.Count);
            RecAPI.kRecFreeImg(page);
        }

        [Fact]
        public void ProgressMonitor_AnsweringNonzero_StopsRecognition()
        {
            Engine.Start();
            IntPtr page = PageAbCd();
            Progress progress = new Progress { answer = 1 };
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetCBProgMon(sid, progress));
            // The nonzero answer to the first report, 0, makes recognition fail with
            // API_ERROR_ERR.
            Assert.Equal(RECERR.API_ERROR_ERR, RecAPI.kRecRecognize(sid, page));
            // The monitor is removed at once so collection 0 does not keep a stopping monitor for
            // later tests.
            RecAPI.kRecSetCBProgMon(sid, null);
            Assert.Equal(new[] { 0 }, progress.seen);
            RecAPI.kRecFreeImg(page);
        }

        [Fact]
        public void Statistics_CountPagesZonesLettersAndRejected()
        {
            Engine.Start();
            using (Settings settings = Settings.Base.Create())
            {
                IntPtr page = NewPage();
                // There are four letters: one is the collection's own rejected symbol, and two
                // carry nonzero err. The statistics differences below expect 2 of the 4 counted as
                // rejected.
                LETTER[] letters = { L('a', 10), L('b', 20, err: 70), L(settings.RejectedSymbol, 30), L('c', 40, err: 63) };
                RecAPI.kRecSetLetters(LETTERSTRENGTH.LS_RAW, page, IMAGEINDEX.II_CURRENT, letters);
                // Statistics add up over the whole run, so only the change across one recognition
                // is compared: one page, one zone, four letters.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetStatistics(settings.SID, out STATISTIC before));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(settings.SID, page));
                STATISTIC after = settings.Statistics;

                Assert.Equal(1, after.nPages - before.nPages);
                Assert.Equal(1, after.nZones - before.nZones);
                Assert.Equal(4, after.nLetters - before.nLetters);
                Assert.Equal(2, after.nRejected - before.nRejected);
                // 70 is error level 6 with the RE_SUSPECT_THR flag.
                RecAPI.kRecGetLetters(page, IMAGEINDEX.II_CURRENT, out letters);
                Assert.Equal((6u, RecAPI.RE_SUSPECT_THR), (letters[1].err & RecAPI.RE_ERROR_LEVEL_MASK, letters[1].err & RecAPI.RE_SUSPECT_THR));
                RecAPI.kRecFreeImg(page);
            }
        }

        [Fact]
        public void Output_WritesPagesText_OnePageAndSeveral()
        {
            Engine.Start();
            string dir = NewDir(), file = Path.Combine(dir, "out.txt");
            // p1 ends its line after d, and p2 holds only the letter x.
            IntPtr p1 = PageAbCd(LETTERINFO.LI_LINEEND), p2 = NewPage();
            RecAPI.kRecSetLetters(LETTERSTRENGTH.LS_RAW, p2, IMAGEINDEX.II_CURRENT, new[] { L('x', 10) });

            // The page array may end in a zero handle. Pages are written in array order with a
            // form feed between them, and the two words of a line are joined by a space.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecConvert2DTXT(sid, new[] { p1, p2, IntPtr.Zero }, file));
            Assert.Equal("ab cd\n\fx", File.ReadAllText(file));
            // Each conversion replaces the file's content rather than adding to it.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecConvert2DTXT(sid, p2, file));
            Assert.Equal("x", File.ReadAllText(file));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecConvert2DTXTEx(sid, new[] { p2, p1 }, IMAGEINDEX.II_CURRENT, file));
            Assert.Equal("x\fab cd\n", File.ReadAllText(file));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecConvert2DTXTEx(sid, p1, IMAGEINDEX.II_CURRENT, file));
            Assert.Equal("ab cd\n", File.ReadAllText(file));

            // Writing the pages searchable to the same file gives the same text as the conversions
            // above.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecMakePagesSearchable(sid, file, 0, new[] { p1, p2 }, IMAGEINDEX.II_CURRENT));
            Assert.Equal("ab cd\n\fx", File.ReadAllText(file));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecMakePagesSearchable(sid, file, 0, p2, IMAGEINDEX.II_CURRENT));
            Assert.Equal("x", File.ReadAllText(file));
            // Writing p2 out assigned its one raw letter to zone 0.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetLetters(p2, IMAGEINDEX.II_CURRENT, out LETTER[] letters));
            Assert.Equal(0, letters.Single().zone);
            RecAPI.kRecFreeImg(p1);
            RecAPI.kRecFreeImg(p2);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Output_ToAFolderThatIsNotThere_IsAFileError()
        {
            Engine.Start();
            IntPtr page = PageAbCd();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "out.txt");
            // A path in a folder that does not exist is a file error; a handle in the array that
            // is no page is a parameter error.
            Assert.Equal(RECERR.IMF_FILE_ERR, RecAPI.kRecConvert2DTXT(sid, page, file));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecConvert2DTXT(sid, new[] { page, (IntPtr)1 }, file));
            RecAPI.kRecFreeImg(page);
        }

        /// <summary>
        /// Records the page index and result code of each call and returns 0 so processing goes on.
        /// </summary>
        class OneTouch : ONETOUCH_CB
        {
            public List<string> seen = new List<string>();

            public override int OneTouchCallBack(int nPage, RECERR rc, IntPtr context)
            {
                seen.Add(nPage + ":" + (int)rc);
                return 0;
            }
        }

        // Page "ab cd" saved to a BMP file.
        static string SavePage(string dir, string name)
        {
            // The whole page is written as an uncompressed BMP and then freed; decoding the file
            // with SkiaSharp and finding grey 200 in the right half checks that the image reached
            // the disk.
            string file = Path.Combine(dir, name);
            IntPtr page = PageAbCd();
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSaveImgAreaF(sid, file, IMF_FORMAT.BMP_UNCOMPRESSED, page, IMAGEINDEX.II_CURRENT, false));
            RecAPI.kRecFreeImg(page);
            using (SKBitmap other = SKBitmap.Decode(file))
                Assert.Equal(new SKColor(200, 200, 200), other.GetPixel(150, 50));
            return file;
        }

        [Fact]
        public void ProcessPages_RecognisesEachFile_CallsOneTouch_AndListsUnreadableFiles()
        {
            Engine.Start();
            string dir = NewDir(), doc = Path.Combine(dir, "doc.txt");
            // missing is never created, so it is the unreadable entry in the batches below.
            string f1 = SavePage(dir, "1.bmp"), f2 = Path.Combine(dir, "2.tif"), missing = Path.Combine(dir, "missing.bmp");
            // A two-page TIFF: the right half of "ab cd" (its letters moved with it), then "ab cd" on a new line.
            IntPtr page = PageAbCd(LETTERINFO.LI_LINEEND);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecOpenImgFile(f2, out IntPtr file, true));
            // The first save writes only the right half, from x 100 to 200; the second adds the
            // whole page as the TIFF's second page.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSaveImgArea(sid, file, IMF_FORMAT.TIFF_UNCOMPRESSED, page, IMAGEINDEX.II_CURRENT, new RECT { left = 100, top = 0, right = 200, bottom = 100 }, false));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSaveImgArea(sid, file, IMF_FORMAT.TIFF_UNCOMPRESSED, page, IMAGEINDEX.II_CURRENT, true));
            RecAPI.kRecCloseImgFile(file);
            RecAPI.kRecFreeImg(page);
            OneTouch oneTouch = new OneTouch();
            RecAPI.kRecGetStatistics(sid, out STATISTIC before);

            // Three pages in all, one from the BMP and two from the TIFF. The callback sees 0, 1
            // and 2, each with result 0, and the document separates them with form feeds. The
            // letters add up to 10: 4, then 2, then 4.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecProcessPages(sid, doc, new[] { f1, f2 }, oneTouch, null));
            Assert.Equal(new[] { "0:0", "1:0", "2:0" }, oneTouch.seen);
            Assert.Equal("ab cd\fcd\n\fab cd\n", File.ReadAllText(doc));
            RecAPI.kRecGetStatistics(sid, out STATISTIC after);
            Assert.Equal((3, 10), (after.nPages - before.nPages, after.nLetters - before.nLetters));
            // kRecProcessPages returns a negative code when one of its files cannot be read.
            Assert.True(RecAPI.kRecProcessPages(sid, doc, new[] { f1, missing }, null, null) < 0);

            File.Delete(doc);
            // kRecProcessPagesEx skips the unreadable file and still writes the other pages; the
            // error list then has one entry, whose obj is that file's index, 1.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecProcessPagesEx(sid, doc, new[] { f1, missing, f2 }, null, null));
            Assert.Equal("ab cd\fcd\n\fab cd\n", File.ReadAllText(doc));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetRPPErrorList(out RPPERROR[] errors));
            RPPERROR error = errors.Single();
            Assert.True(error.rc < 0);
            Assert.Equal(1, error.obj);

            // A fresh recorder for the TIFF alone sees two pages, and the error list from the
            // earlier call is replaced by an empty one.
            oneTouch = new OneTouch();
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecProcessPagesEx(sid, doc, new[] { f2 }, oneTouch, null));
            Assert.Equal(new[] { "0:0", "1:0" }, oneTouch.seen);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetRPPErrorList(out errors));
            Assert.Empty(errors);
            Directory.Delete(dir, true);
        }

        // Streams kept in memory for the names ending in ".mem".
        class MemoryStreams : IOStreamCB
        {
            /// <summary>
            /// The content of each stream, by file name; the test fills it in, and each close
            /// stores the stream's bytes here.
            /// </summary>
            public Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
            /// <summary>
            /// The streams now open, keyed by the handle given to the engine.
            /// </summary>
            readonly Dictionary<IntPtr, (string name, MemoryStream data)> open = new Dictionary<IntPtr, (string, MemoryStream)>();

            /// <summary>
            /// Only names ending in .mem are claimed; any other name goes to the file system.
            /// </summary>
            public override int Ris_stream_fCallBack(string name)
            {
                return name.EndsWith(".mem") ? 1 : 0;
            }

            /// <summary>
            /// Mode 0 opens only a stored name, returning a zero handle otherwise. Mode 1 starts
            /// empty even if the name is stored, and any other mode starts with the stored bytes.
            /// The position is reset to 0 after copying so reads start at the beginning.
            /// </summary>
            public override IntPtr ROpenStreamCallBack(string name, int mode)
            {
                if (mode == 0 && !files.ContainsKey(name))
                    return IntPtr.Zero;
                MemoryStream data = new MemoryStream();
                if (mode != 1 && files.ContainsKey(name))
                    data.Write(files[name]);
                data.Position = 0;
                // A handle is the count of open streams plus one, so it is never zero, the value
                // that means failure here.
                IntPtr h = (IntPtr)(open.Count + 1);
                open[h] = (name, data);
                return h;
            }

            /// <summary>
            /// Reads up to size bytes into a managed buffer and copies only the n actually read
            /// into the engine's buffer; n is 0 at the end of the stream.
            /// </summary>
            public override int Rread_stream_fCallBack(IntPtr stream, IntPtr buffer, int size)
            {
                byte[] b = new byte[size];
                int n = open[stream].data.Read(b, 0, size);
                Marshal.Copy(b, 0, buffer, n);
                return n;
            }

            public override int Rwrite_stream_fCallBack(IntPtr stream, IntPtr buffer, int size)
            {
                // Copies size bytes out of the engine's buffer and reports all of them written.
                byte[] b = new byte[size];
                Marshal.Copy(buffer, b, 0, size);
                open[stream].data.Write(b, 0, size);
                return size;
            }

            public override long Rseek_stream_fCallBack(IntPtr stream, long offset, int origin)
            {
                // origin is cast straight to SeekOrigin, so 0, 1 and 2 mean begin, current and
                // end.
                return open[stream].data.Seek(offset, (SeekOrigin)origin);
            }

            public override int RCloseStreamCallBack(IntPtr stream)
            {
                // Closing stores the stream's whole content under its name, replacing any earlier
                // bytes.
                files[open[stream].name] = open[stream].data.ToArray();
                open.Remove(stream);
                return 0;
            }
        }

        [Fact]
        public void IOStreamHandler_SeesTheFilesReadAndWritten_UntilRemoved()
        {
            Engine.Start();
            string dir = NewDir(), doc = Path.Combine(dir, "doc.mem"), image = Path.Combine(dir, "page.mem");
            MemoryStreams streams = new MemoryStreams();
            // The image stream's content is a real BMP of the page, saved to disk first.
            streams.files[image] = File.ReadAllBytes(SavePage(dir, "page.bmp"));
            IntPtr page = PageAbCd();
            try
            {
                // The handler is not tied to a collection, so it is removed in finally to send
                // later file calls back to the file system.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetIOStreamHandler(streams));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecConvert2DTXT(sid, page, doc));
                Assert.Equal("ab cd", Encoding.UTF8.GetString(streams.files[doc]));
                // The .mem output exists only in memory, not on disk.
                Assert.False(File.Exists(doc));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecProcessPages(sid, Path.Combine(dir, "batch.mem"), new[] { image }, null, null));
                Assert.True(streams.files.ContainsKey(Path.Combine(dir, "batch.mem")));
                // Settings files too: written, appended to (one heading) and read back through the handler.
                string sts = Path.Combine(dir, "settings.mem");
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSettingSave(sid, sts, true, false));
                // The second save, with its last argument true, adds to the same stream, and the
                // content still has a single line starting with '#'.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSettingSave(sid, sts, true, true));
                Assert.Single(Encoding.UTF8.GetString(streams.files[sts]).Split('\n'), line => line.StartsWith("#"));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSettingLoad(sid, sts));
            }
            finally
            {
                RecAPI.kRecSetIOStreamHandler(null);
            }
            // With the handler removed, the same .mem name is written to disk, and the dictionary
            // gets no new entries.
            streams.files.Clear();
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecConvert2DTXT(sid, page, doc));
            Assert.Equal("ab cd", File.ReadAllText(doc));
            Assert.Empty(streams.files);
            RecAPI.kRecFreeImg(page);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Letters_OfAHandleThatIsNoPage_AreAParameterError()
        {
            Engine.Start();
            // A handle with value 1 is not a page: the call is a parameter error, and the letters
            // array comes back empty rather than null.
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecGetLetters((IntPtr)1, IMAGEINDEX.II_CURRENT, out LETTER[] letters));
            Assert.Empty(letters);
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecRecognize(sid, (IntPtr)1));
        }
    }
}
