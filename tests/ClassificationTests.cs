/*
 * Tests keyword classification of documents. Each test writes a project file to its own temporary
 * directory, opens it, and classifies one of three inputs: plain text, a page carrying set
 * letters, or one page of a multi-page TIFF. It then checks the best class, its confidence, the
 * confident flag and the per-class info list. Class names are read back through class handles,
 * which the first test shows become invalid once their project is closed.
 */
using System;
using System.IO;
using System.Linq;
using OmniPageCSDK.ArgTypes;
using OmniPageCSDK.CAPI;
using Xunit;

namespace CAPI.Tests
{
    /// <summary>
    /// Document classification against a project file the test writes.
    /// </summary>
    public class ClassificationTests
    {
        /// <summary>
        /// After the comment line, each line names a class and then its keywords. The tests expect
        /// a class's confidence to be the share of its keywords found, ignoring case: "INVOICE
        /// total" gives Invoice 100 and Reminder 50, since only "invoice" of Reminder's two words
        /// appears.
        /// </summary>
        private const string Project = "# test project\nInvoice: invoice total\nReminder: invoice overdue\n";

        /// <summary>
        /// Opens a project of the classes given; the one created last is inspected first.
        /// </summary>
        private static IntPtr OpenProject(string dir, string classes = Project)
        {
            // The project is read from disk, so the file is written first; the per-test directory
            // keeps it apart from other tests' files.
            string file = Path.Combine(dir, "project.txt");
            File.WriteAllText(file, classes);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecOpenDCProject(file, out IntPtr project));
            return project;
        }

        private static string TempDir()
        {
            // The GUID in "N" form (32 hex digits, no hyphens) makes the directory name unique for
            // each call.
            string dir = Path.Combine(Path.GetTempPath(), "classify-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string ClassName(IntPtr hClass)
        {
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetDCClassName(hClass, out string name));
            return name;
        }

        /// <summary>
        /// The letters of text, 8 pixels wide and 10 apart, each word's first letter marked.
        /// </summary>
        internal static LETTER[] Letters(string text)
        {
            // Every character, spaces included, becomes a letter at left = i * 10 with width 8,
            // leaving a 2-pixel gap. For "ab c" the lefts are 0, 10, 20 and 30, and 'a' and 'c'
            // are marked as word starts.
            return text.Select((c, i) => new LETTER
            {
                left = i * 10, top = 10, width = 8, height = 12, code = c,
                info = i == 0 || text[i - 1] == ' ' ? LETTERINFO.LI_WORDSTART : LETTERINFO.LI_NONE,
            }).ToArray();
        }

        [Fact]
        public void ClassifyText_LastCreatedMatchingClassWins_NoMatchIsNotConfident()
        {
            Engine.Start();
            string dir = TempDir();
            IntPtr project = OpenProject(dir);

            // Both classes find all their keywords here, so both score 100. The tie goes to
            // Reminder, created last, while the info list keeps project order.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecClassifyText(0, project, "Invoice 17: total 20, overdue",
                out IntPtr best, out uint confidence, out CLASSIFY_INFO[] infos, out bool confident));
            Assert.Equal(("Reminder", 100u, true), (ClassName(best), confidence, confident));
            IntPtr reminder = best;
            Assert.Equal(new[] { ("Invoice", 100u), ("Reminder", 100u) }, infos.Select(i => (ClassName(i.hClass), i.confidence)));

            Assert.Equal(RECERR.REC_OK, RecAPI.kRecClassifyText(0, project, "INVOICE total",
                out best, out confidence, out infos, out confident));
            Assert.Equal(("Invoice", true), (ClassName(best), confident));
            Assert.Equal(new[] { 100u, 50u }, infos.Select(i => i.confidence));

            // With no keyword present there is no best class: a zero handle, confidence 0 and not
            // confident. Each class still gets an info entry.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecClassifyText(0, project, "dear sir",
                out best, out confidence, out infos, out confident));
            Assert.Equal((IntPtr.Zero, 0u, false), (best, confidence, confident));
            Assert.Equal(new[] { 0u, 0u }, infos.Select(i => i.confidence));

            // After closing, the project handle and the class handle taken from it are both
            // rejected, and no info array comes back.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecCloseDCProject(project));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecClassifyText(0, project, "invoice total",
                out best, out confidence, out infos, out confident));
            Assert.Null(infos);
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecGetDCClassName(reminder, out string name));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ClassifyPage_ByTheLettersSetOnIt()
        {
            Engine.Start();
            string dir = TempDir();
            IntPtr project = OpenProject(dir);
            // A blank 400 by 40 page with a buffer of width times height bytes; the test expects
            // the letters set next to decide the class.
            IntPtr page = LanguageTests.NewPage(0, 400, 40, new byte[400 * 40]);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetLetters(LETTERSTRENGTH.LS_RECOGNIZED, page, IMAGEINDEX.II_CURRENT, Letters("total invoice")));

            Assert.Equal(RECERR.REC_OK, RecAPI.kRecClassifyPage(0, project, page,
                out IntPtr best, out uint confidence, out CLASSIFY_INFO[] infos, out bool classified));
            Assert.Equal(("Invoice", 100u, true), (ClassName(best), confidence, classified));
            Assert.Equal(new[] { 100u, 50u }, infos.Select(i => i.confidence));
            // A handle that is not a page is rejected, with no info list returned.
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecClassifyPage(0, project, (IntPtr)1,
                out best, out confidence, out infos, out classified));
            Assert.Null(infos);

            RecAPI.kRecFreeImg(page);
            RecAPI.kRecCloseDCProject(project);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ClassifyDocument_PageOfAnImageFile_ByTheLettersSavedWithIt()
        {
            Engine.Start();
            string dir = TempDir();
            // Other has no keywords and is listed first. On page 1 the test expects it at 100, and
            // on page 0, where neither keyword class matches, it is the best class.
            IntPtr project = OpenProject(dir, "Other:\n" + Project);
            string file = Path.Combine(dir, "pages.tif");
            foreach (string text in new[] { "dear sir", "overdue invoice" })
            {
                IntPtr page = LanguageTests.NewPage(0, 400, 40, new byte[400 * 40]);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetLetters(LETTERSTRENGTH.LS_RECOGNIZED, page, IMAGEINDEX.II_CURRENT, Letters(text)));
                // The last argument appends once the file exists, so the loop builds a two-page
                // TIFF: page 0 "dear sir" and page 1 "overdue invoice".
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSaveImgAreaF(0, file, IMF_FORMAT.TIFF_UNCOMPRESSED, page, IMAGEINDEX.II_CURRENT, File.Exists(file)));
                RecAPI.kRecFreeImg(page);
            }

            // Page 1 scores Other 100, Invoice 50 and Reminder 100; Reminder, the last created of
            // the classes at 100, wins.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecClassifyDocument(0, project, file, 1,
                out IntPtr best, out uint confidence, out CLASSIFY_INFO[] infos, out bool confident));
            Assert.Equal(("Reminder", 100u, true), (ClassName(best), confidence, confident));
            Assert.Equal(new[] { 100u, 50u, 100u }, infos.Select(i => i.confidence));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecClassifyDocument(0, project, file, 0,
                out best, out confidence, out infos, out confident));
            Assert.Equal("Other", ClassName(best));
            // Index 2 is past the two saved pages, and a missing file fails as a file error.
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPI.kRecClassifyDocument(0, project, file, 2,
                out best, out confidence, out infos, out confident));
            Assert.Equal(RECERR.IMF_FILE_ERR, RecAPI.kRecClassifyDocument(0, project, Path.Combine(dir, "none.bmp"), 0,
                out best, out confidence, out infos, out confident));

            RecAPI.kRecCloseDCProject(project);
            Directory.Delete(dir, true);
        }
    }
}
