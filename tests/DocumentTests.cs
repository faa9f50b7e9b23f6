/*
 * Exercises the plus API's document layer on pages whose letters are set directly through
 * kRecSetLetters. The tests cover building, reordering, saving and reopening documents; output
 * format and level settings; batch and workflow conversion; text search with highlighting and
 * redaction; form field extraction; and SET export. xUnit builds a new instance for each test, so
 * the constructor starts the engine and creates a fresh temporary directory, and Dispose deletes
 * it. MakePage and MakeDoc produce the inputs, and Letters and PageLetters read back what the
 * engine kept, as letter codes joined without spaces.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using OmniPageCSDK.ArgTypes;
using OmniPageCSDK.CAPI;
using Xunit;

namespace CAPI.Tests
{
    /// <summary>
    /// Documents, output formats, batch and workflow, text search, forms and SET through RecAPIPlus.
    /// </summary>
    public class DocumentTests : IDisposable
    {
        /// <summary>
        /// Pixel width of each text character on MakePage pages; letter positions and found-text
        /// boxes are multiples of it.
        /// </summary>
        private const int LetterWidth = 6;
        private readonly string dir = Path.Combine(Path.GetTempPath(), "doctests-" + Guid.NewGuid().ToString("N"));

        public DocumentTests()
        {
            Engine.Start();
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// A grey page, one letter a text character (spaces and line ends start words), each letter a box of its own.
        /// </summary>
        private static IntPtr MakePage(string text, byte grey = 0)
        {
            // The width allows 6 pixels per character, spaces and line ends included, with 8 as
            // the floor. For example, "two" gives an 18 by 16 page, as the reopened-document check
            // expects.
            int w = Math.Max(LetterWidth * text.Length, 8), h = 16;
            byte[] px = new byte[w * h];
            Array.Fill(px, grey);
            IntPtr hPage = Engine.LoadPage(0, w, h, 8, w, px);
            var letters = new System.Collections.Generic.List<LETTER>();
            // Spaces and line ends produce no letter but still advance the position, so letter i
            // sits at i * 6. A line end sets LI_LINEEND on the letter before it, so the text must
            // not begin with one. The first letter is never marked as a word start: for "c d" only
            // 'd', at 12, is marked.
            for (int i = 0; i < text.Length; i++)
                if (text[i] == '\n')
                    letters[letters.Count - 1].info |= LETTERINFO.LI_LINEEND;
                else if (text[i] != ' ')
                    letters.Add(new LETTER { left = i * LetterWidth, top = 2, width = LetterWidth, height = 12, code = text[i],
                        info = i > 0 && (text[i - 1] == ' ' || text[i - 1] == '\n') ? LETTERINFO.LI_WORDSTART : LETTERINFO.LI_NONE });
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetLetters(LETTERSTRENGTH.LS_RECOGNIZED, hPage, IMAGEINDEX.II_CURRENT, letters.ToArray()));
            return hPage;
        }

        /// <summary>
        /// A new document holding one page for each text.
        /// </summary>
        private IntPtr MakeDoc(params string[] texts)
        {
            IntPtr hDoc;
            // Every call uses the same doc.rdoc path, hence DOCOPEN_REPLACE. A test that calls
            // MakeDoc twice closes the first document before the second call.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecCreateDoc(0, Path.Combine(dir, "doc.rdoc"), out hDoc, DOCOPENMODE.DOCOPEN_REPLACE));
            foreach (string t in texts)
            {
                IntPtr hPage = MakePage(t);
                // Index -1 appends. The document keeps its own copy of the page, so the caller's
                // handle is freed at once.
                Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecInsertPage(0, hDoc, hPage, -1));
                RecAPI.kRecFreeImg(hPage);
            }
            return hDoc;
        }

        /// <summary>
        /// Spaces and line ends are not letters, so a page made from "c d" reads back as "cd".
        /// </summary>
        private static string Letters(IntPtr hPage)
        {
            LETTER[] letters;
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetLetters(hPage, IMAGEINDEX.II_CURRENT, out letters));
            var sb = new StringBuilder();
            foreach (LETTER l in letters)
                sb.Append(l.code);
            return sb.ToString();
        }

        /// <summary>
        /// The letters of a document's page, and its current image.
        /// </summary>
        private static string PageLetters(IntPtr hDoc, int iPage, out IMG_INFO info, out byte[] px)
        {
            // The handle from RecGetPage is freed after reading, and later reads of the same index
            // still succeed, so the document's page stays.
            IntPtr hPage;
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetPage(0, hDoc, iPage, out hPage));
            string s = Letters(hPage);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetImgArea(0, hPage, IMAGEINDEX.II_CURRENT, out info, out px));
            RecAPI.kRecFreeImg(hPage);
            return s;
        }

        /// <summary>
        /// An uncompressed 24-bit BMP of the given size, all white.
        /// </summary>
        private string WriteBmp(string name, int w, int h)
        {
            // Each pixel row is padded to a multiple of 4 bytes: width 4 gives 12, and width 66
            // gives 198, rounded up to 200.
            int stride = (w * 3 + 3) & ~3;
            var bmp = new byte[54 + stride * h];
            // Only the pixel data after the 54-byte header is filled with 255, which is white in
            // all three channels.
            Array.Fill(bmp, (byte)255, 54, stride * h);
            bmp[0] = (byte)'B';
            bmp[1] = (byte)'M';
            // Header fields at their standard BMP offsets: file size at 2, pixel data offset at
            // 10, the 40-byte info header size at 14, width and height at 18 and 22, one plane at
            // 26, 24 bits per pixel at 28 and image size at 34. Compression at 30 stays zero,
            // meaning uncompressed, and the positive height stores rows bottom-up.
            BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
            BitConverter.GetBytes(54).CopyTo(bmp, 10);
            BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(w).CopyTo(bmp, 18);
            BitConverter.GetBytes(h).CopyTo(bmp, 22);
            BitConverter.GetBytes((short)1).CopyTo(bmp, 26);
            BitConverter.GetBytes((short)24).CopyTo(bmp, 28);
            BitConverter.GetBytes(stride * h).CopyTo(bmp, 34);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, bmp);
            return path;
        }

        /// <summary>
        /// Counts the per-page callbacks of RecProcessPagesEx; the batch test expects three for its
        /// inputs.
        /// </summary>
        private class CountingCallback : ONETOUCH_CB
        {
            public int Pages;

            public override int OneTouchCallBack(int nPage, RECERR rc, IntPtr context)
            {
                Pages++;
                return 0;
            }
        }

        /// <summary>
        /// Counts the words passed to a zone's check-word callback and returns the running count.
        /// </summary>
        private class CountingCheck : CHECKWORD_CB
        {
            public int Words;

            public override int CheckWordCallBack(string word, string section, int userdata)
            {
                return ++Words;
            }
        }

        [Fact]
        public void DocumentPagesAreKeptSavedAndReopened()
        {
            string file = Path.Combine(dir, "pages.rdoc");
            IntPtr hDoc;
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecCreateDoc(0, file, out hDoc, DOCOPENMODE.DOCOPEN_NEW));
            // Each page gets its own grey, 10 to 40, so its image can be told apart after
            // reopening.
            IntPtr one = MakePage("one", 10), two = MakePage("two", 20), three = MakePage("three", 30), four = MakePage("four", 40);
            // Inserting one at 0, appending three with -1 and then putting two at 1 gives the
            // order one, two, three.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecInsertPage(0, hDoc, one, 0));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecInsertPage(0, hDoc, three, -1));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecInsertPage(0, hDoc, two, 1));
            int n;
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetPageCount(0, hDoc, out n));
            Assert.Equal(3, n);
            IMG_INFO info;
            byte[] px;
            Assert.Equal("two", PageLetters(hDoc, 1, out info, out px));
            // Replacing page 0 gives four, two, three. Moving index 2 to 0 gives three, four, two,
            // and deleting index 1 leaves three, two. Page 1's statistics therefore show one page
            // of 3 letters.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecUpdatePage(0, hDoc, 0, four));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecMovePage(0, hDoc, 2, 0));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecDeletePage(0, hDoc, 1));
            STATISTIC stat;
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetPageStatistics(0, hDoc, 1, out stat));
            Assert.Equal(new[] { 1, 3 }, new[] { stat.nPages, stat.nLetters });

            // A document's copy keeps no check-word callback: recognising it after the page is freed calls none.
            IntPtr checkedPage = MakePage("ab"), copy;
            CountingCheck check = new CountingCheck();
            // The zone covers both letters of "ab" (12 pixels wide) and carries the counting
            // callback, which this recognition calls once.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecInsertZone(checkedPage, IMAGEINDEX.II_CURRENT, new ZONE { rectBBox = new RECT { right = 12, bottom = 16 }, type = ZONETYPE.WT_FLOW, chk_fn = check }, 0));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(0, checkedPage));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecInsertPage(0, hDoc, checkedPage, 2));
            RecAPI.kRecFreeImg(checkedPage);
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetPage(0, hDoc, 2, out copy));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(0, copy));
            Assert.Equal(1, check.Words);
            RecAPI.kRecFreeImg(copy);
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecDeletePage(0, hDoc, 2));

            // A page store keeps its own page; formatting it recognises that page.
            STATISTIC before, after;
            // Store 7 copies the letters of one, and the test still frees one itself at the end.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecCreatePageStore(0, hDoc, 7, one));
            IntPtr store;
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetPageStore(0, hDoc, 7, out store));
            Assert.Equal("one", Letters(store));
            RecAPI.kRecGetStatistics(0, out before);
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecFormatPageStore(0, store));
            RecAPI.kRecGetStatistics(0, out after);
            // Formatting the store adds the three letters of "one" to the engine's letter
            // statistics.
            Assert.Equal(before.nLetters + 3, after.nLetters);
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecDeletePageStore(0, hDoc, 7));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPIPlus.RecGetPageStore(0, hDoc, 7, out store));

            // A null name saves to the path the document was created with, which RecOpenDoc then
            // reads.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecSaveDoc(0, hDoc, null));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecCloseDoc(0, hDoc));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecOpenDoc(0, file, out hDoc));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetPageCount(0, hDoc, out n));
            Assert.Equal(2, n);
            Assert.Equal("three", PageLetters(hDoc, 0, out info, out px));
            Assert.Equal("two", PageLetters(hDoc, 1, out info, out px));
            // info and px come from the last PageLetters call, page "two": 18 by 16 pixels and
            // grey 20.
            Assert.Equal(new[] { 18, 16, 20 }, new[] { info.Size.cx, info.Size.cy, (int)px[0] });
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecCloseDoc(0, hDoc));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecDeleteDoc(file));
            // The original pages are freed only now; the document held copies of them.
            Assert.False(File.Exists(file));
            foreach (IntPtr p in new[] { one, two, three, four })
                RecAPI.kRecFreeImg(p);
        }

        [Fact]
        public void DocumentErrorPaths()
        {
            string file = Path.Combine(dir, "errors.rdoc");
            IntPtr hDoc = MakeDoc("a");
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecSaveDoc(0, hDoc, file));
            IntPtr other;
            // DOCOPEN_NEW fails on a path that already exists, here the document just saved.
            Assert.Equal(RECERR.IMF_FILE_ERR, RecAPIPlus.RecCreateDoc(0, file, out other, DOCOPENMODE.DOCOPEN_NEW));
            // With one page, index 1 is out of range as a move target or as a page to delete.
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPIPlus.RecMovePage(0, hDoc, 0, 1));
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPIPlus.RecDeletePage(0, hDoc, 1));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecCloseDoc(0, hDoc));
            // A closed handle is no longer valid, so a second close fails.
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPIPlus.RecCloseDoc(0, hDoc));
            // A file with the right name but the wrong content is a format error; a missing file
            // is a file error.
            File.WriteAllText(file, "not a document");
            Assert.Equal(RECERR.IMF_FORMAT_ERR, RecAPIPlus.RecOpenDoc(0, file, out other));
            Assert.Equal(RECERR.IMF_FILE_ERR, RecAPIPlus.RecOpenDoc(0, Path.Combine(dir, "missing.rdoc"), out other));
        }

        [Fact]
        public void OutputFormatsLevelAndConversion()
        {
            // The plus start fills the handles the typed Settings properties of the plus API use.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecInitPlus("Tests", "CAPI.Tests"));
            string[] names;
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetAllOutputFormats(out names));
            // Exactly two converters are listed, TXT then HTML, and the Settings property reports
            // the same list.
            Assert.Equal(new[] { "TXT", "HTML" }, names);
            Assert.Equal(names, Settings.AllOutputFormats);
            OUTPUTCONVERTERINFO info;
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetOutputFormatInfo("HTML", out info));
            Assert.Equal("htm", info.extension);

            // Format and level are read first and restored in finally, so later tests see the
            // values they had before.
            string old;
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetOutputFormat(0, out old));
            OUTPUTLEVEL oldLevel;
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetOutputLevel(0, out oldLevel));
            try
            {
                Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecSetOutputFormat(0, "HTML"));
                // The StringBuilder overload writes into a buffer of the builder's capacity; the
                // next test shows a capacity of 2 being rejected.
                var sb = new StringBuilder(16);
                Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetOutputFormat(0, sb));
                Assert.Equal("HTML", sb.ToString());
                Assert.Equal("HTML", Settings.Base.OutputFormat);
                Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecSetOutputLevel(0, OUTPUTLEVEL.OL_PAGE));
                OUTPUTLEVEL level;
                Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetOutputLevel(0, out level));
                Assert.Equal(OUTPUTLEVEL.OL_PAGE, level);
                Assert.Equal(OUTPUTLEVEL.OL_PAGE, Settings.Base.OutputLevel);
                IntPtr hSetting, hNode;
                Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetOutputSettingsHandle(0, out hSetting));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSettingGetHandle(IntPtr.Zero, "APIPlus.Output", out hNode));
                // The output settings handle is the same node as the "APIPlus.Output" setting.
                Assert.Equal(hNode, hSetting);

                IntPtr hDoc = MakeDoc("a<b", "c d");
                string html = Path.Combine(dir, "out.htm"), text = Path.Combine(dir, "out.txt");
                Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecConvert2Doc(0, hDoc, html));
                // Setting the typed property switches the second conversion to TXT, and the first
                // one stays HTML.
                Settings.Base.OutputFormat = "TXT";
                Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecConvert2Doc(0, hDoc, text));
                RecAPIPlus.RecCloseDoc(0, hDoc);
                // HTML escapes '<' and wraps each page in a div. TXT joins pages with a form feed,
                // with none after the last. The word start on 'd' becomes the space in "c d".
                Assert.Equal("<html><body>\n<div class=\"page\">a&lt;b</div>\n<div class=\"page\">c d</div>\n</body></html>\n",
                    File.ReadAllText(html));
                Assert.Equal("a<b\fc d", File.ReadAllText(text));
            }
            finally
            {
                Settings.Base.OutputFormat = old;
                RecAPIPlus.RecSetOutputLevel(0, oldLevel);
            }
        }

        [Fact]
        public void OutputFormatEnumerationAndErrors()
        {
            string name;
            // First plus one Next cover both formats; the next call returns APIP_NOMORE_WARN
            // rather than an error.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetFirstOutputFormat(out name));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetNextOutputFormat(out name));
            Assert.Equal(RECERR.APIP_NOMORE_WARN, RecAPIPlus.RecGetNextOutputFormat(out name));
            // A 2-character buffer cannot hold a format name. Unknown names and a level outside
            // the enum are also parameter errors.
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPIPlus.RecGetFirstOutputFormat(new StringBuilder(2)));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPIPlus.RecSetOutputFormat(0, "Nothing"));
            OUTPUTCONVERTERINFO info;
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPIPlus.RecGetOutputFormatInfo("Nothing", out info));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPIPlus.RecSetOutputLevel(0, (OUTPUTLEVEL)9));
        }

        [Fact]
        public void BatchAndWorkflowWriteTheirOutput()
        {
            // A two-page TIFF of pages with letters, and a BMP written elsewhere (no letters).
            string tif = Path.Combine(dir, "a.tif"), bmp2 = WriteBmp("b.bmp", 4, 4);
            foreach (string text in new[] { "ab", "c d" })
            {
                IntPtr hPage = MakePage(text);
                // The append argument is false for "ab", so the TIFF starts fresh, and true for "c
                // d", which becomes page 2.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSaveImgAreaF(0, tif, IMF_FORMAT.TIFF_UNCOMPRESSED, hPage, IMAGEINDEX.II_CURRENT, text != "ab"));
                RecAPI.kRecFreeImg(hPage);
            }
            string none = Path.Combine(dir, "none.txt"), some = Path.Combine(dir, "some.txt"), one = Path.Combine(dir, "one.txt");
            // With no inputs, the call still writes an output file, and it is empty.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecProcessPagesEx(0, none, null, null));
            Assert.Equal("", File.ReadAllText(none));
            var cb = new CountingCallback();
            // The missing BMP, input index 1, is skipped and becomes the only error, with obj 1.
            // The TIFF pages give "ab" and "c d", and the blank BMP adds no letters.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecProcessPagesEx(0, some, new[] { tif, Path.Combine(dir, "missing.bmp"), bmp2 }, cb));
            Assert.Equal(3, cb.Pages);
            Assert.Equal("ab\fc d\f", File.ReadAllText(some));
            RPPERROR[] errs;
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecGetRPPErrorList(out errs));
            Assert.Single(errs);
            Assert.Equal(1, errs[0].obj);
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecProcessPagesEx(0, one, new[] { bmp2 }, null));
            Assert.True(File.Exists(one));

            string flow = Path.Combine(dir, "flow.txt"), flowOut = Path.Combine(dir, "flow.out");
            // A workflow file holds key=value lines, several input= lines and one output=, and '#'
            // starts a comment line. The same inputs give the same text as the batch call.
            File.WriteAllText(flow, "# two files\ninput=" + tif + "\ninput=" + bmp2 + "\noutput=" + flowOut + "\n");
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecExecuteWorkflow(0, flow));
            Assert.Equal("ab\fc d\f", File.ReadAllText(flowOut));
            // With inputs only and no output line, the workflow fails as a format error.
            File.WriteAllText(flow, "input=" + tif + "\n");
            Assert.Equal(RECERR.IMF_FORMAT_ERR, RecAPIPlus.RecExecuteWorkflow(0, flow));
        }

        [Fact]
        public void FindMarkAndRedactText()
        {
            IntPtr hDoc = MakeDoc("cat scat cat", "Cat dog");
            IntPtr hFt;
            FoundText ft;
            // The first hit is page 0's first "cat". ndxWord is its index in the search list (1),
            // and position counts letters, not characters.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecFindTextFirst(hDoc, 0, 0, new[] { "dog", "cat" }, FindTextFlags.FTF_WHOLEWORD, 0, out hFt, out ft));
            Assert.Equal(new[] { 0, 1, 0, 3 }, new[] { ft.page, ft.ndxWord, ft.position, ft.length });
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecProcessText(hFt, ft, FindTextAction.FTA_HIGHLIGHT, true));
            // Whole-word search skips "scat". The second "cat" is at letter 7, because the spaces
            // before it are not letters: c a t s c a t take letters 0 to 6.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecFindTextNext(hFt, out ft));
            Assert.Equal(new[] { 0, 7 }, new[] { ft.page, ft.position });
            // Case is ignored without FTF_MATCHCASE, so page 1's "Cat" matches.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecFindTextNext(hFt, out ft));
            Assert.Equal(new[] { 1, 1, 0 }, new[] { ft.page, ft.ndxWord, ft.position });
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecRedactText(hFt, ft));
            // The box covers the three letters: 0 to 18 across and 2 to 14 down, since the top is
            // 2 and the height 12.
            Assert.Equal(new[] { 0, 2, 3 * LetterWidth, 14 }, new[] { ft.rectBBox.left, ft.rectBBox.top, ft.rectBBox.right, ft.rectBBox.bottom });
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecFindTextNext(hFt, out ft));
            // "dog" is search word 0, at letter 3 after C, a and t.
            Assert.Equal(new[] { 1, 0, 3 }, new[] { ft.page, ft.ndxWord, ft.position });
            Assert.Equal(RECERR.APIP_NOMORE_WARN, RecAPIPlus.RecFindTextNext(hFt, out ft));
            // The redactions marked so far are applied to the pages here, before the search is
            // closed.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecExecuteRedaction(hDoc));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecFindTextClose(hFt));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPIPlus.RecFindTextNext(hFt, out ft));

            IMG_INFO info;
            byte[] px;
            Assert.Equal("dog", PageLetters(hDoc, 1, out info, out px));
            int stride = (int)info.BytesPerLine;
            // The redacted box is painted 255: row 1 keeps grey 0, row 2 is white from column 0 to
            // 17, and column 18, the box's right edge, lies outside it.
            Assert.Equal(new byte[] { 0, 255, 255, 0 }, new[] { px[1 * stride], px[2 * stride], px[2 * stride + 17], px[2 * stride + 18] });

            string html = Path.Combine(dir, "marked.htm");
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecExecuteSET(0, hDoc, new[] { 0 }, "file=" + html + ";format=HTML"));
            // Only the first "cat" was highlighted, so only it is wrapped in mark.
            Assert.Contains("<div class=\"page\"><mark>cat</mark> scat cat</div>", File.ReadAllText(html));
            RecAPIPlus.RecCloseDoc(0, hDoc);

            // A redacted word's start passes to the next letter kept, its line end to the one before.
            hDoc = MakeDoc("Call John\nNext line\n", "Alpha betamax");
            // FTF_ANY also matches inside words, so "beta" is found in "betamax" and only those
            // letters are redacted.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecFindTextFirst(hDoc, 0, 0, new[] { "John", "beta" }, FindTextFlags.FTF_ANY, 0, out hFt, out ft));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecRedactText(hFt, ft));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecFindTextNext(hFt, out ft));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecRedactText(hFt, ft));
            RecAPIPlus.RecFindTextClose(hFt);
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecExecuteRedaction(hDoc));
            string text = Path.Combine(dir, "redacted.txt");
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecExecuteSET(0, hDoc, null, "file=" + text + ";format=TXT"));
            // Redacting "John" moves its line end onto "Call", and redacting "beta" makes 'm' a
            // word start, so "max" keeps its space.
            Assert.Equal("Call\nNext line\n\fAlpha max", File.ReadAllText(text));
            RecAPIPlus.RecCloseDoc(0, hDoc);
        }

        [Fact]
        public void FindTextMatchesCaseWhenAsked()
        {
            IntPtr hDoc = MakeDoc("cat", "scat Cat");
            IntPtr hFt;
            FoundText ft;
            // Matching case skips page 0's "cat" and the lower-case letters of "scat"; "Cat" is
            // letter 4 of page 1 (s c a t C).
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecFindTextFirst(hDoc, 0, 0, new[] { "Cat" }, FindTextFlags.FTF_MATCHCASE, 0, out hFt, out ft));
            Assert.Equal(new[] { 1, 4 }, new[] { ft.page, ft.position });
            RecAPIPlus.RecFindTextClose(hFt);
            // Starting at page 1 skips page 0. Without whole words, "scat" yields "cat" at letter
            // 1.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecFindTextFirst(hDoc, 1, 0, new[] { "cat" }, FindTextFlags.FTF_ANY, 0, out hFt, out ft));
            Assert.Equal(new[] { 1, 1 }, new[] { ft.page, ft.position });
            RecAPIPlus.RecFindTextClose(hFt);
            // Page 2 is past the document's two pages.
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPIPlus.RecFindTextFirst(hDoc, 2, 0, new[] { "cat" }, FindTextFlags.FTF_ANY, 0, out hFt, out ft));
            RecAPIPlus.RecCloseDoc(0, hDoc);
        }

        [Fact]
        public void FormPagesWriteTheirFieldsText()
        {
            string lib = Path.Combine(dir, "forms.lib");
            // The library holds two templates. Invoice (page 1, 66 by 16) has zone Name from x 0
            // to 30 and zone Total from 36 to 66. Other (page 2) has one zone, All, from 0 to 66.
            File.WriteAllText(lib, "template Invoice\npath form.pdf\npage 1\nsize 66 16\nzone Name 0 0 30 16\nfield name\n" +
                "zone Total 36 0 66 16\nfield total\ntemplate Other\npath form.pdf\npage 2\nsize 100 16\nzone All 0 0 66 16\nfield all\n");
            // Each field on one line of its own: a field over two lines, and one ending its line.
            IntPtr hDoc = MakeDoc("ab\ncd fghij\n");
            // The letters sit at a 0, b 6, c 18, d 24 and f to j from 36 to 60. Name therefore
            // gets "ab cd", with the line end read as a space, and Total gets "fghij".
            string form = Path.Combine(dir, "form.rdoc"), bmp = WriteBmp("form.bmp", 66, 16), output = Path.Combine(dir, "fields.txt");
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecSaveDoc(0, hDoc, form));
            RecAPIPlus.RecCloseDoc(0, hDoc);
            // The form's area of a wider page, its letters moved by the area's corner.
            string saved = Path.Combine(dir, "saved.bmp");
            IntPtr hPage = MakePage("zz vwxyz klmno");
            // The saved area starts at x 18, so "vwxyz" moves from 18–48 to 0–30 and "klmno" from
            // 54–84 to 36–66, matching the two zones.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSaveImgAreaF(0, saved, IMF_FORMAT.BMP_UNCOMPRESSED, hPage, IMAGEINDEX.II_CURRENT,
                new RECT { left = 3 * LetterWidth, top = 0, right = 3 * LetterWidth + 66, bottom = 16 }, false));
            RecAPI.kRecFreeImg(hPage);
            // The blank BMP has no letters, so its fields come out empty; all three inputs are
            // reported as page 1 of Invoice.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecProcessFormPagesTemplate(0, new[] { lib }, new[] { form, bmp, saved }, output));
            Assert.Equal("[" + form + " 1 Invoice]\nname=ab cd\ntotal=fghij\n[" + bmp + " 1 Invoice]\nname=\ntotal=\n[" + saved +
                " 1 Invoice]\nname=vwxyz\ntotal=klmno\n", File.ReadAllText(output));
            // With "2" the result names Other, whose entry has page 2, and the output file is
            // rewritten rather than appended to.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecProcessFormPagesPDF(0, lib, "2", new[] { form }, output));
            Assert.Equal("[" + form + " 1 Other]\nall=ab cd fghij\n", File.ReadAllText(output));
            // "2-x" is rejected as a parameter error; with an empty list, a missing input fails as
            // a file error.
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPIPlus.RecProcessFormPagesPDF(0, lib, "2-x", new[] { form }, output));
            Assert.Equal(RECERR.IMF_FILE_ERR, RecAPIPlus.RecProcessFormPagesPDF(0, lib, "", new[] { Path.Combine(dir, "none.bmp") }, output));
        }

        [Fact]
        public void SetTemplateExportsListedPages()
        {
            IntPtr hDoc = MakeDoc("ab", "cd");
            string file = Path.Combine(dir, "set.txt"), template = "file=" + file + ";format=TXT", back;
            // The call hands back the template it was given, unchanged, and that is what the
            // exports below use.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecSETDialog(IntPtr.Zero, 0, hDoc, null, template, out back));
            Assert.Equal(template, back);
            // Page list {1} exports only "cd"; a null list exports every page, joined by a form
            // feed.
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecExecuteSET(0, hDoc, new[] { 1 }, back));
            Assert.Equal("cd", File.ReadAllText(file));
            Assert.Equal(RECERR.REC_OK, RecAPIPlus.RecExecuteSET(0, hDoc, null, back));
            Assert.Equal("ab\fcd", File.ReadAllText(file));
            // Index 2 is past the two pages, and a template without file= is a parameter error.
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPIPlus.RecExecuteSET(0, hDoc, new[] { 2 }, back));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPIPlus.RecExecuteSET(0, hDoc, null, "format=TXT"));
            RecAPIPlus.RecCloseDoc(0, hDoc);
        }
    }
}
