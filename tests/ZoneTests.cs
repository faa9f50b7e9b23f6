/*
 * Exercises the RecAPI calls for user zones, OCR zones, form templates, anchors, table cells and
 * comb cells on small synthetic pages. Each test starts the engine and builds a white page from an
 * SKBitmap. Letters are laid on that page directly as recognized letters, so the positions the
 * tests choose decide every result, not any reading of pixels. Zones come either from direct
 * insertion or from a template library written as text to a temporary file and matched against the
 * page. Tests that read OCR zones, OCR cells or form recognition state call kRecRecognize first;
 * the out-of-range test shows that no OCR zone exists before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OmniPageCSDK.ArgTypes;
using OmniPageCSDK.CAPI;
using SkiaSharp;
using Xunit;

namespace CAPI.Tests
{
    public class ZoneTests
    {
        /// <summary>
        /// Passed unchanged to every call in this class that takes it.
        /// </summary>
        const int sid = 0;

        /// <summary>
        /// Shorthands for RECT and POINT, so expected geometry reads as left, top, right, bottom
        /// and as x, y in the assertions.
        /// </summary>
        static RECT R(int l, int t, int r, int b) => new RECT { left = l, top = t, right = r, bottom = b };
        static POINT P(int x, int y) => new POINT { x = x, y = y };

        // The letters of a word, 10 x 20 pixels each, side by side from (x, y).
        static LETTER[] Word(string text, int x, int y)
        {
            // For Word("AB", 20, 20) the letters span x 20–30 and 30–40 at y 20–40. Only the first
            // letter carries LI_WORDSTART, so each word's start stays marked after SetLetters
            // joins several words into one array.
            return text.Select((c, i) => new LETTER { left = x + 10 * i, top = y, width = 10, height = 20, code = c, info = i == 0 ? LETTERINFO.LI_WORDSTART : LETTERINFO.LI_NONE }).ToArray();
        }

        static void SetLetters(IntPtr page, params LETTER[][] words)
        {
            // All words are flattened into a single array and set in one call with LS_RECOGNIZED
            // strength on the current image.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetLetters(LETTERSTRENGTH.LS_RECOGNIZED, page, IMAGEINDEX.II_CURRENT, words.SelectMany(w => w).ToArray()));
        }

        // A white page of w x h pixels loaded from an SKBitmap, with the letters of the words.
        static IntPtr NewPage(int w, int h, params LETTER[][] words)
        {
            using SKBitmap bmp = new SKBitmap(w, h, SKColorType.Bgra8888, SKAlphaType.Premul);
            bmp.Erase(SKColors.White);
            // BytesPerLine comes from the bitmap's RowBytes, so rows are read with the stride
            // SkiaSharp allocated. 32 bits per pixel matches Bgra8888.
            IMG_INFO info = new IMG_INFO { Size = new SIZE(w, h), DPI = new SIZE(300, 300), BitsPerPixel = 32, BytesPerLine = (uint)bmp.RowBytes };
            // A failed load fails the test here rather than in a later call on an invalid handle.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecLoadImgM(sid, bmp.GetPixels(), info, out IntPtr page));
            // Letters are set only after the image exists, since they go onto the page's current
            // image.
            SetLetters(page, words);
            return page;
        }

        /// <summary>
        /// The first test shows that inserting at index 0 moves a zone already there to index 1.
        /// </summary>
        static void Insert(IntPtr page, RECT rect, int n, ZONETYPE type = ZONETYPE.WT_FLOW)
        {
            ZONE zone = new ZONE();
            // kRecInitZone runs before the rectangle and type are set, so it cannot overwrite
            // them.
            RecAPI.kRecInitZone(zone);
            zone.rectBBox = rect;
            zone.type = type;
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecInsertZone(page, IMAGEINDEX.II_CURRENT, zone, n));
        }

        static IntPtr[] LoadTemplateLibrary(string text)
        {
            // A GUID in the name keeps tests that run at the same time from sharing one temporary
            // file.
            string path = Path.Combine(Path.GetTempPath(), "zones-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, text);
            try
            {
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecLoadFormTemplateLibrary(sid, path, false, out IntPtr[] templates));
                return templates;
            }
            finally
            {
                // Runs whether the load succeeds or its assertion throws, so no library file is
                // left behind.
                File.Delete(path);
            }
        }

        // Puts the nearest template of the library on the page.
        static void ApplyTemplate(IntPtr page, string library)
        {
            IntPtr[] templates = LoadTemplateLibrary(library);
            // The found handles and scores are discarded. Callers rely on the page afterwards
            // reporting the template's zones, names and attributes.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecFindFormTemplate(sid, page, templates, out _, out _, out _, out _));
        }

        /// <summary>
        /// Matches the shape of the kRecGetNext…Attribute calls, so one loop can walk zone,
        /// template and OCR zone attributes alike.
        /// </summary>
        delegate RECERR NextAttribute(string prevkey, out string key, out string value);

        // Every attribute of a first/next loop as key=value, joined by ';'.
        static string Attributes(NextAttribute next)
        {
            List<string> all = new List<string>();
            // A null key starts the walk.
            string key = null;
            RECERR rc;
            // The out key overwrites the variable, so each call receives the key returned by the
            // previous one as prevkey.
            while ((rc = next(key, out key, out string value)) == RECERR.REC_OK)
                all.Add(key + "=" + value);
            // Any ending other than API_NOMORE_WARN fails the test, so an error cannot pass as an
            // empty list.
            Assert.Equal(RECERR.API_NOMORE_WARN, rc);
            return string.Join(";", all);
        }

        [Fact]
        public void UserZones_InsertUpdateAddSubAndLayout_ReadBack()
        {
            Engine.Start();
            IntPtr page = NewPage(200, 100);
            // The callback object and section are stored on the zone; Assert.Same later proves the
            // same object comes back.
            CHECKWORD_CB check = new CHECKWORD_CB();
            ZONE zone = new ZONE();
            RecAPI.kRecInitZone(zone);
            zone.rectBBox = R(10, 10, 110, 60);
            zone.userdata = 5;
            zone.chk_fn = check;
            zone.chk_sect = "names";
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecInsertZone(page, IMAGEINDEX.II_CURRENT, zone, 0));
            // Inserting at index 0 shifts the first zone to index 1, which every later call in
            // this test addresses.
            Insert(page, R(150, 70, 190, 90), 0);

            // The zone inserted first now stands at index 1, its callback the same object.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneInfo(page, IMAGEINDEX.II_CURRENT, out ZONE read, 1));
            Assert.Equal(R(10, 10, 110, 60), read.rectBBox);
            Assert.Same(check, read.chk_fn);
            Assert.Equal("names", read.chk_sect);
            // The zone read from the page is written back, so only userdata differs from what is
            // stored.
            read.userdata = 6;
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecUpdateZone(page, IMAGEINDEX.II_CURRENT, read, 1));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneInfo(page, IMAGEINDEX.II_CURRENT, out read, 1));
            Assert.Equal(6, read.userdata);

            // Adding (110,10,160,40) to (10,10,110,60) gives an L shape. The layout keeps both
            // rectangles, the bounding box becomes their union (10,10,160,60), and the node array
            // traces the outline through six corners from the top left.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecAddZoneRect(page, IMAGEINDEX.II_CURRENT, R(110, 10, 160, 40), 1));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneLayout(page, IMAGEINDEX.II_CURRENT, out RECT[] rects, 1));
            Assert.Equal(new[] { R(10, 10, 110, 60), R(110, 10, 160, 40) }, rects);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneInfo(page, IMAGEINDEX.II_CURRENT, out read, 1));
            Assert.Equal(R(10, 10, 160, 60), read.rectBBox);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneNodeArray(page, IMAGEINDEX.II_CURRENT, out POINT[] nodes, 1));
            Assert.Equal(new[] { P(10, 10), P(160, 10), P(160, 40), P(110, 40), P(110, 60), P(10, 60) }, nodes);

            // Subtracting (0,0,60,100) cuts x 10–60 off the first rectangle and leaves
            // (60,10,110,60). The second rectangle lies right of x 60 and is untouched.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSubZoneRect(page, IMAGEINDEX.II_CURRENT, R(0, 0, 60, 100), 1));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneLayout(page, IMAGEINDEX.II_CURRENT, out rects, 1));
            Assert.Equal(new[] { R(60, 10, 110, 60), R(110, 10, 160, 40) }, rects);

            // Setting the layout replaces every rectangle, so one square yields a four-node
            // outline.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetZoneLayout(page, IMAGEINDEX.II_CURRENT, new[] { R(0, 0, 50, 50) }, 1));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneNodeArray(page, IMAGEINDEX.II_CURRENT, out nodes, 1));
            Assert.Equal(new[] { P(0, 0), P(50, 0), P(50, 50), P(0, 50) }, nodes);
        }

        [Fact]
        public void OcrZones_AfterRecognition_ReadAndUpdate()
        {
            Engine.Start();
            // The letters sit at (20,20)–(40,40), inside the zone's first rectangle.
            IntPtr page = NewPage(200, 100, Word("AB", 20, 20));
            Insert(page, R(10, 10, 110, 60), 0);
            // The second rectangle goes on before recognition. The OCR zone therefore has the same
            // union box, the same two-rectangle layout and six nodes.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecAddZoneRect(page, IMAGEINDEX.II_CURRENT, R(110, 10, 160, 40), 0));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(sid, page));

            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneInfo(page, IMAGEINDEX.II_CURRENT, out ZONE ocr, 0));
            Assert.Equal(R(10, 10, 160, 60), ocr.rectBBox);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneLayout(page, IMAGEINDEX.II_CURRENT, out RECT[] rects, 0));
            Assert.Equal(new[] { R(10, 10, 110, 60), R(110, 10, 160, 40) }, rects);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneNodeArray(page, IMAGEINDEX.II_CURRENT, out POINT[] nodes, 0));
            Assert.Equal(6, nodes.Length);

            // Replacing the OCR zone's box collapses its layout to that one rectangle. The user
            // zone is read afterwards to show it keeps its own.
            ocr.rectBBox = R(0, 0, 100, 50);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecUpdateOCRZone(page, IMAGEINDEX.II_CURRENT, ocr, 0));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneLayout(page, IMAGEINDEX.II_CURRENT, out rects, 0));
            Assert.Equal(new[] { R(0, 0, 100, 50) }, rects);
            // The user zone keeps its own rectangles.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneInfo(page, IMAGEINDEX.II_CURRENT, out ZONE user, 0));
            Assert.Equal(R(10, 10, 160, 60), user.rectBBox);
        }

        /// <summary>
        /// A template line starts a template, and the path, page and size lines after it belong to
        /// that template. The # line is not a template, as the count of 3 below shows.
        /// </summary>
        const string Forms = "# two pages of one form, and a form of its own\n" +
            "template Invoice page 1\npath forms/invoice.tif\npage 0\nsize 200 100\n" +
            "template Invoice page 2\npath forms/invoice.tif\npage 1\nsize 400 300\n" +
            "template Letter\npath forms/letter.tif\npage 0\nsize 600 800\n";

        [Fact]
        public void FormTemplates_LoadFindMatchAndFree()
        {
            Engine.Start();
            // At 210 x 100 the page is 10 pixels wider than Invoice page 1 (200 x 100) and far
            // from the other two sizes.
            IntPtr page = NewPage(210, 100);
            IntPtr[] templates = LoadTemplateLibrary(Forms);
            Assert.Equal(3, templates.Length);
            // Templates come back in library order, so index 1 is the second template line.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetFormTemplateInfo(templates[1], out string name, out string path, out int formPage));
            Assert.Equal(("Invoice page 2", "forms/invoice.tif", 1), (name, path, formPage));

            // The nearest size wins: 10 pixels off on a page of 210 + 100.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecFindFormTemplate(sid, page, templates, out IntPtr found, out IntPtr best, out int confidence, out int matching));
            // The test expects confidence 97 for the winner, with matching counting all three
            // templates searched.
            Assert.Equal((97, 3), (confidence, matching));
            // The overloads of kRecGetMatchingInfo return fewer fields from the same best match.
            // The expected pageCount of 2 equals the number of library templates with path
            // forms/invoice.tif.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetMatchingInfo(best, out name, out path, out formPage, out int pageCount));
            Assert.Equal(("Invoice page 1", "forms/invoice.tif", 0, 2), (name, path, formPage, pageCount));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetMatchingInfo(best, out name, out path, out formPage));
            Assert.Equal(("Invoice page 1", "forms/invoice.tif", 0), (name, path, formPage));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetMatchingInfo(best, out name));
            Assert.Equal("Invoice page 1", name);
            // The page itself also reports the name of the template found for it.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetFormTemplateName(page, out name));
            Assert.Equal("Invoice page 1", name);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetFindFormTemplateInfo(found, out string info));
            // One line per template in library order, as name|path|page|confidence, with 0 for the
            // templates that did not win.
            Assert.Equal("Invoice page 1|forms/invoice.tif|0|97\nInvoice page 2|forms/invoice.tif|1|0\nLetter|forms/letter.tif|0|0\n", info);

            // Only the form path asked for is searched.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecFindFormTemplate(sid, page, templates, "forms/letter.tif", -1, -1, out found, out best, out confidence, out matching));
            Assert.Equal(1, matching);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetMatchingInfo(best, out name));
            Assert.Equal("Letter", name);

            // Freeing sets each entry of the array to IntPtr.Zero.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecFreeFormTemplateArray(templates));
            Assert.All(templates, t => Assert.Equal(IntPtr.Zero, t));
        }

        [Fact]
        public void NamesFieldsAndAttributes_ComeFromTheMatchedTemplate()
        {
            Engine.Start();
            IntPtr page = NewPage(200, 100, Word("42", 20, 15));
            // Attr lines before the first zone belong to the template; those after a zone line
            // belong to that zone, and field names the zone's form field. Number is zone 0 and
            // holds the word 42; Date is zone 1.
            ApplyTemplate(page, "template Order\nsize 200 100\nattr customer=ACME\nattr year=2026\n" +
                "zone Number 10 10 100 40\nfield OrderNo\nattr kind=digits\nattr length=6\n" +
                "zone Date 10 50 100 90\nfield OrderDate\n");

            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneName(page, 0, out string name));
            Assert.Equal("Number", name);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneFormFieldName(page, 1, out string field));
            Assert.Equal("OrderDate", field);
            // Zone 0's attributes come back in the order of their attr lines.
            Assert.Equal("kind=digits;length=6", Attributes((string p, out string k, out string v) => RecAPI.kRecGetNextZoneAttribute(page, 0, p, out k, out v)));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneAttribute(page, 0, "length", out string value));
            Assert.Equal("6", value);
            Assert.Equal("customer=ACME;year=2026", Attributes((string p, out string k, out string v) => RecAPI.kRecGetNextTemplateAttribute(page, p, out k, out v)));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetTemplateAttribute(page, "year", out value));
            Assert.Equal("2026", value);

            // The OCR zones made from the template's zones carry the same names.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(sid, page));
            // Zone indexes carry over: OCR zone 1 is the template's second zone.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneName(page, 1, out name));
            Assert.Equal("Date", name);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneFormFieldName(page, 0, out field));
            Assert.Equal("OrderNo", field);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneAttribute(page, 0, "kind", out value));
            Assert.Equal("digits", value);
            Assert.Equal("kind=digits;length=6", Attributes((string p, out string k, out string v) => RecAPI.kRecGetNextOCRZoneAttribute(page, 0, p, out k, out v)));
        }

        [Fact]
        public void Anchors_TextRegExpDriftAndReferences()
        {
            Engine.Start();
            // The anchor stands 5 pixels right and 3 down of where the template says.
            IntPtr page = NewPage(200, 100, Word("INVOICE", 55, 23));
            // Head is the anchor, placed at (50,20)–(120,40) by the template. Total lists zone 0
            // on its refs line.
            ApplyTemplate(page, "template Bill\nsize 200 100\nzone Head 50 20 120 40\nanchor INVOICE\nregexp INV[A-Z]+\n" +
                "zone Total 100 60 180 90\nrefs 0\n");

            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetAnchorText(page, 0, out string text));
            Assert.Equal("INVOICE", text);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetAnchorRegExp(page, 0, out string regExp));
            Assert.Equal("INV[A-Z]+", regExp);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetAnchorDrift(page, IMAGEINDEX.II_CURRENT, 0, out SIZE drift));
            // The letters start at (55,23) against the template's (50,20): (55 − 50, 23 − 20) =
            // (5, 3).
            Assert.Equal(new SIZE(5, 3), drift);
            // A zone drifts with its reference anchors.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneRefAnchors(page, 1, out int[] refs));
            Assert.Equal(new[] { 0 }, refs);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetAnchorDrift(page, IMAGEINDEX.II_CURRENT, 1, out drift));
            // Total (100,60)–(180,90) holds none of the letters, yet reports its referenced
            // anchor's drift.
            Assert.Equal(new SIZE(5, 3), drift);

            // Updating the anchor moves it onto the letters inside the rectangle.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecUpdateAnchorZone(sid, page, IMAGEINDEX.II_CURRENT, R(40, 10, 150, 60), 0));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetAnchorDrift(page, IMAGEINDEX.II_CURRENT, 0, out drift));
            Assert.Equal(new SIZE(0, 0), drift);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneInfo(page, IMAGEINDEX.II_CURRENT, out ZONE head, 0));
            // Seven letters of 10 pixels span 55–125 and stand 20 high, so the box becomes
            // (55,23)–(125,43), the same 70 x 20 size placed on the word, and the drift is zero.
            Assert.Equal(R(55, 23, 125, 43), head.rectBBox);

            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetZoneRefAnchors(page, 1, new int[0]));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneRefAnchors(page, 1, out refs));
            Assert.Empty(refs);
            // With its reference list empty, zone 1 has no anchor to take a drift from, and the
            // call returns a parameter error.
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecGetAnchorDrift(page, IMAGEINDEX.II_CURRENT, 1, out drift));
        }

        /// <summary>
        /// Every cell is built as WT_TABLE with line width 1; the table test expects a cell read
        /// back to report WT_FLOW.
        /// </summary>
        static CELL_INFO Cell(int l, int t, int r, int b) => new CELL_INFO { rectBBox = R(l, t, r, b), type = ZONETYPE.WT_TABLE, lineWidth = 1 };

        static string CellNames(IntPtr page, int n, bool ocr)
        {
            // Names of cells 0 to n−1 of zone 0, from the user cells or the OCR cells, joined with
            // commas.
            return string.Join(",", Enumerable.Range(0, n).Select(i =>
            {
                Assert.Equal(RECERR.REC_OK, ocr ? RecAPI.kRecGetOCRCellName(page, 0, i, out string name) : RecAPI.kRecGetCellName(page, 0, i, out name));
                return name;
            }));
        }

        [Fact]
        public void TableCells_SetSplitMergeNamesSplittersAndText()
        {
            Engine.Start();
            // X lies in the top-left cell; YZ, at x 30–50 and y 65–85, lies in the bottom-left
            // one.
            IntPtr page = NewPage(200, 100, Word("X", 20, 10), Word("YZ", 30, 65));
            Insert(page, R(0, 0, 200, 100), 0, ZONETYPE.WT_TABLE);
            // The cells are passed out of order; index 0 then reads as the top-left cell, and
            // names run by row, a column letter with a row number.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetCells(page, IMAGEINDEX.II_CURRENT, 0,
                new[] { Cell(100, 50, 200, 100), Cell(0, 0, 100, 50), Cell(100, 0, 200, 50), Cell(0, 50, 100, 100) }));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetCellInfo(page, IMAGEINDEX.II_CURRENT, 0, 0, out CELL_INFO cell));
            Assert.Equal((R(0, 0, 100, 50), ZONETYPE.WT_FLOW, 1), (cell.rectBBox, cell.type, cell.lineWidth));
            Assert.Equal("A1,B1,A2,B2", CellNames(page, 4, false));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetHSplitters(page, IMAGEINDEX.II_CURRENT, 0, out int[] hSplitters));
            Assert.Equal(new[] { 50 }, hSplitters);

            // The split at x 150 in the top row turns B1 (100–200) into B1 and C1. The top row
            // then has three cells and the bottom row two, and the vertical splitters become 100
            // and 150.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSplitCells(page, IMAGEINDEX.II_CURRENT, 0, true, R(150, 0, 151, 50), P(150, 20), 1, 0, 0));
            Assert.Equal("A1,B1,C1,A2,B2", CellNames(page, 5, false));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetVSplitters(page, IMAGEINDEX.II_CURRENT, 0, out int[] vSplitters));
            Assert.Equal(new[] { 100, 150 }, vSplitters);

            // Cells that do not fill a rectangle stay apart; those that do become one.
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecMergeCells(page, IMAGEINDEX.II_CURRENT, 0, R(0, 0, 150, 100)));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecMergeCells(page, IMAGEINDEX.II_CURRENT, 0, R(0, 50, 200, 100)));
            Assert.Equal("A1,B1,C1,A2", CellNames(page, 4, false));

            Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(sid, page));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRCellInfo(page, IMAGEINDEX.II_CURRENT, 0, 3, out cell));
            // After recognition, OCR cell 3 is the merged cell and spans the whole bottom row.
            Assert.Equal(R(0, 50, 200, 100), cell.rectBBox);
            Assert.Equal("A1,B1,C1,A2", CellNames(page, 4, true));
            // Cell text comes from the letters inside each cell: X in A1, YZ in the merged A2.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRTableCellText(sid, page, 0, 0, out string text));
            Assert.Equal("X", text);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRTableCellText(sid, page, 0, 3, out text));
            Assert.Equal("YZ", text);
        }

        /// <summary>
        /// Comb boxes share the row y 10–40 and differ only in their x range.
        /// </summary>
        static COMB_CELL_INFO Comb(int l, int r) => new COMB_CELL_INFO { rectBBox = R(l, 10, r, 40) };

        [Fact]
        public void CombCellsFteAndFormRecognitionState()
        {
            Engine.Start();
            // Rejected as the statistics count it: the RE_SUSPECT_THR bit, not any nonzero err.
            LETTER[] code = Word("XYZW", 20, 60);
            code[1].err = 5;
            code[2].err = 70;
            IntPtr page = NewPage(200, 100, Word("12A", 20, 15), code);
            // Amount holds the letters 12A and Code holds XYZW; only Amount carries the verified
            // line.
            ApplyTemplate(page, "template Slip\nsize 200 100\nzone Amount 10 10 110 40\nfield Amount\nregexp [0-9]+\nverified\n" +
                "zone Code 10 50 110 90\nfield Code\nregexp [A-Z]+\n");

            Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetCombCells(page, IMAGEINDEX.II_CURRENT, 0, new[] { Comb(10, 30), Comb(30, 50), Comb(50, 70) }));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetCombCells(page, IMAGEINDEX.II_CURRENT, 0, out COMB_CELL_INFO[] combs, out int nCombs));
            Assert.Equal(3, nCombs);
            Assert.Equal(R(30, 10, 50, 40), combs[1].rectBBox);
            // The letters of 12A span x 20–30, 30–40 and 40–50. One falls in 10–30, two in 30–50
            // and none in 50–70, giving 1, 2, 0.
            Assert.Equal(new[] { 1, 2, 0 }, combs.Select(c => c.nLetters));

            // The template's user checked "12A": it counts as matched until the state is cleared.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(sid, page));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneFormRecognitionState(page, 0, out FORMRECOGNITIONSTATE state));
            Assert.Equal(1, state.matched);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecClearUserZoneFTEState(page, 0));
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneFormRecognitionState(page, 0, out state, out int modified));
            // Clearing leaves zone 0 unmatched, with confidence 100 and not modified.
            Assert.Equal((0, 100, 0), (state.matched, state.confidence, modified));

            // The longest overload also returns the regexp the zone was checked against. For Code
            // the test expects matched, confidence 75 and modified 1.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneFormRecognitionState(page, 1, out state, out modified, out string rule));
            Assert.Equal((1, 75, 1, "[A-Z]+"), (state.matched, state.confidence, modified, rule));
        }

        [Fact]
        public void OutOfRangeIndexesAndWrongZones_AreErrorCodes()
        {
            Engine.Start();
            IntPtr page = NewPage(200, 100);
            Insert(page, R(0, 0, 100, 50), 0);
            // With one zone, index 1 is past the end. Before recognition there are no OCR zones,
            // so even index 0 is out of range.
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPI.kRecGetZoneInfo(page, IMAGEINDEX.II_CURRENT, out _, 1));
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPI.kRecGetOCRZoneInfo(page, IMAGEINDEX.II_CURRENT, out _, 0));
            Assert.Equal(RECERR.API_INDEX_ERR, RecAPI.kRecClearUserZoneFTEState(page, 3));
            // Cells belong to table zones only.
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecSetCells(page, IMAGEINDEX.II_CURRENT, 0, new[] { Cell(0, 0, 50, 50) }));
            // A library line the format does not know is a format error.
            string path = Path.Combine(Path.GetTempPath(), "zones-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, "template T\nsize wide high\n");
            // Words where size expects numbers make the load fail, and no template array comes
            // back.
            Assert.Equal(RECERR.IMF_FORMAT_ERR, RecAPI.kRecLoadFormTemplateLibrary(sid, path, false, out IntPtr[] templates));
            Assert.Null(templates);
            File.Delete(path);
        }
    }
}
