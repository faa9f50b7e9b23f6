/*
 * Exercises the engine's language settings (languages, spelling, user dictionaries, code pages,
 * bar types and handwriting) through both the raw RecAPI calls and the Settings wrapper, checking
 * that each path sees the changes made by the other. Most tests start the engine, take a fresh
 * Settings collection copied from Settings.Base and dispose it at the end. When a test needs a
 * page, it builds a tiny blank or gradient one with NewPage and frees it with kRecFreeImg. Flag
 * arrays of every kind are reduced by Enabled to the indexes that are set. Bar type sets are built
 * with Bars and printed with Names, so expectations read as comma-separated type lists.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using OmniPageCSDK.ArgTypes;
using OmniPageCSDK.CAPI;
using Xunit;

#pragma warning disable CS0618 // the user dictionary's section and item readers are marked deprecated

namespace CAPI.Tests
{
    /// <summary>
    /// Languages, spelling, user dictionaries, code pages, bar types and handwriting.
    /// </summary>
    public class LanguageTests
    {
        /// <summary>
        /// A page of an 8-bit grey image, rows of w bytes (w a multiple of 4).
        /// </summary>
        internal static IntPtr NewPage(int sid, int w, int h, byte[] grey)
        {
            // The stride passed is w itself, so each row is exactly w bytes with no padding, and
            // grey must hold w*h bytes: an 8x8 page needs 64 and a 16x8 page needs 128. The
            // returned handle belongs to the caller, and every test frees it with kRecFreeImg
            // because disposing a Settings collection does not release it.
            return Engine.LoadPage(sid, w, h, 8, w, grey);
        }

        private static RECT Rect(int left, int top, int right, int bottom)
        {
            // Positional shorthand so the zone, handwriting and crop tests can state a box in one
            // call, as left, top, right and bottom.
            return new RECT { left = left, top = top, right = right, bottom = bottom };
        }

        private static int[] Enabled<T>(T[] flags) where T : Enum
        {
            // Returns the indexes whose flag converts to a nonzero integer, in ascending order, so
            // an enum flag array becomes the list of values switched on; an array with only slots
            // 3 and 7 nonzero gives {3, 7}. An array that is all zero gives an empty array, which
            // the tests check with Assert.Empty.
            return Enumerable.Range(0, flags.Length).Where(i => Convert.ToInt32(flags[i]) != 0).ToArray();
        }

        private static int[] Enabled(bool[] flags)
        {
            // Same index list for a plain bool array: {false, true, true} gives {1, 2}.
            return Enumerable.Range(0, flags.Length).Where(i => flags[i]).ToArray();
        }

        /// <summary>
        /// The enabled bar types, by name, comma separated.
        /// </summary>
        private static string Names(BAR_ENA[] bars)
        {
            // The names follow enum index order, not the order in which types were switched on,
            // which is why the expected lists below are in a fixed order whatever order was given
            // to Bars.
            return string.Join(",", Enabled(bars).Select(t => ((BAR_TYPE)t).ToString()));
        }

        private static BAR_ENA[] Bars(params BAR_TYPE[] on)
        {
            // Sized to BAR_TYPE.BOUNDARIES, one slot per bar type, which is the length the bar
            // calls accept; one slot fewer is refused, as
            // BarTypes_OutOfRangeTypeAndShortArraysRefused checks. Slots not listed keep the
            // default zero value, which Names and Enabled treat as off, so NONE is off unless it
            // is named.
            BAR_ENA[] bars = new BAR_ENA[(int)BAR_TYPE.BOUNDARIES];
            foreach (BAR_TYPE t in on)
            {
                bars[(int)t] = BAR_ENA.BAR_ENABLED;
            }
            return bars;
        }

        [Fact]
        public void Languages_SetAndGetThroughCallsAndSettings_PageKeepsItsLanguages()
        {
            Engine.Start();
            using (Settings s = new Settings(Settings.Base))
            {
                // The array only reaches LANG_POL, so it is shorter than the full language list;
                // the test expects the call to accept it, with only German and Polish coming back
                // enabled.
                LANG_ENA[] set = new LANG_ENA[(int)LANGUAGES.LANG_POL + 1];
                set[(int)LANGUAGES.LANG_GER] = LANG_ENA.LANG_ENABLED;
                set[(int)LANGUAGES.LANG_POL] = LANG_ENA.LANG_ENABLED;
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetLanguages(s.SID, set));
                // Reading through the wrapper shows the change made through the raw call, and the
                // next step checks the reverse direction.
                Assert.Equal(new[] { (int)LANGUAGES.LANG_GER, (int)LANGUAGES.LANG_POL }, Enabled(s.Languages));

                s.SetLanguages(LANGUAGES.LANG_RUS);
                // Sized to CURRENT_LANGUAGE, the full length these getters fill; a ten-slot array
                // is refused further down.
                LANG_ENA[] got = new LANG_ENA[(int)LANGUAGES.CURRENT_LANGUAGE];
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetLanguages(s.SID, got));
                Assert.Equal(new[] { (int)LANGUAGES.LANG_RUS }, Enabled(got));

                // Both are plain strings, read back into one StringBuilder of capacity 64 that is
                // cleared between the two calls so the earlier result is not read again.
                s.LanguagesPlus = "el";
                s.FilterPlus = "0123456789";
                StringBuilder sb = new StringBuilder(64);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetLanguagesPlus(s.SID, sb));
                Assert.Equal("el", sb.ToString());
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetFilterPlus(s.SID, sb.Clear()));
                Assert.Equal("0123456789", sb.ToString());

                // A new page has no languages of its own: the flag array comes back with none
                // enabled.
                IntPtr page = NewPage(s.SID, 8, 8, new byte[64]);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetPageLanguages(page, got));
                Assert.Empty(Enabled(got));
                // Recognition records the collection's current languages (Russian) on the page, so
                // switching the collection to English afterwards leaves the page's record at
                // Russian.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(s.SID, page));
                s.SetLanguages(LANGUAGES.LANG_ENG);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetPageLanguages(page, got));
                Assert.Equal(new[] { (int)LANGUAGES.LANG_RUS }, Enabled(got));
                // A ten-slot array is too short for the full language list, and the test expects a
                // parameter error.
                Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecGetPageLanguages(page, new LANG_ENA[10]));
                RecAPI.kRecFreeImg(page);
            }
        }

        [Fact]
        public void LanguageInfo_FindByNameCodeAndInfo()
        {
            Engine.Start();
            // Settings.LanguageInfo and kRecGetLanguageInfo give the same LANGUAGE_INFO data; a
            // nonzero spellDict marks a language with a spelling dictionary, the rule
            // Spelling_SpellLanguagesAndVerticalDictionaries checks for every spell language.
            Assert.Equal(1250, Settings.LanguageInfo(LANGUAGES.LANG_POL).codePage);
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetLanguageInfo(LANGUAGES.LANG_RUS, out LANGUAGE_INFO info));
            Assert.Equal(1251, info.codePage);
            Assert.NotEqual(0, info.spellDict);

            // LCODE_NAME takes the language name, and LCODE_ISO2 takes a two-letter code; a full
            // name given under ISO2 is a parameter error.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecFindLanguageEx(LANGUAGE_CODE.LCODE_NAME, "german", out LANGUAGES lang));
            Assert.Equal(LANGUAGES.LANG_GER, lang);
            // This overload also returns the match as a LANG_ENA flag array with only that
            // language on.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecFindLanguageEx(LANGUAGE_CODE.LCODE_ISO2, "RU", out lang, out LANG_ENA[] langs));
            Assert.Equal(LANGUAGES.LANG_RUS, lang);
            Assert.Equal(new[] { (int)LANGUAGES.LANG_RUS }, Enabled(langs));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecFindLanguageEx(LANGUAGE_CODE.LCODE_ISO2, "German", out lang));

            // Western languages with a spell dictionary: Portuguese has none, Polish and Russian
            // use other code pages.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecFindLanguages(new LANGUAGE_INFO { codePage = 1252, spellDict = 1 }, out langs));
            // The filter matches on both fields given, so only languages with code page 1252 and a
            // dictionary come back, as a flag array in enum order compared through Enabled.
            Assert.Equal(new[] { LANGUAGES.LANG_ENG, LANGUAGES.LANG_GER, LANGUAGES.LANG_FRE, LANGUAGES.LANG_ITA, LANGUAGES.LANG_SPA, LANGUAGES.LANG_DUT }.Select(l => (int)l), Enabled(langs));
        }

        [Fact]
        public void Spelling_SpellLanguagesAndVerticalDictionaries()
        {
            Engine.Start();
            // Every language listed must have a nonzero spellDict in its LanguageInfo; Polish,
            // which LanguageInfo shows on code page 1250, is expected to be absent.
            LANGUAGES[] spell = Settings.AllSpellLanguages;
            Assert.Contains(LANGUAGES.LANG_GER, spell);
            Assert.DoesNotContain(LANGUAGES.LANG_POL, spell);
            Assert.All(spell, l => Assert.NotEqual(0, Settings.LanguageInfo(l).spellDict));

            using (Settings s = new Settings(Settings.Base))
            {
                // Spell and SpellLanguage are separate properties and both read back as set.
                s.Spell = true;
                s.SpellLanguage = LANGUAGES.LANG_GER;
                Assert.True(s.Spell);
                Assert.Equal(LANGUAGES.LANG_GER, s.SpellLanguage);

                // Vertical dictionaries come as two parallel arrays, name i belonging to language
                // i, so the German legal dictionary's language is found at the index of its name.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetAllVerticalDicts(out LANGUAGES[] langs, out string[] names));
                Assert.Equal(names.Length, langs.Length);
                Assert.Equal(LANGUAGES.LANG_GER, langs[Array.IndexOf(names, "Legal (German)")]);

                // A new collection starts with no vertical dictionaries.
                Assert.Equal(0, s.VerticalDictionariesCount);
                // The setter keeps the order given (third name, then first), not the order of the
                // engine's listing.
                s.VerticalDictionaries = new[] { names[2], names[0] };
                Assert.Equal(new[] { names[2], names[0] }, s.VerticalDictionaries);
                Assert.Equal(2, s.VerticalDictionariesCount);
                // One unknown name fails the whole call and leaves the two dictionaries set before
                // it in place.
                Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecSetVerticalDictionaries(s.SID, new[] { "No such dictionary" }));
                Assert.Equal(2, s.VerticalDictionariesCount);
                // Assigning null clears the list; the getter then returns an empty array and not
                // null, since Assert.Empty needs a collection.
                s.VerticalDictionaries = null;
                Assert.Empty(s.VerticalDictionaries);
            }
        }

        [Fact]
        public void UserDictionary_SectionsItemsAndLists_KeptInItsFile()
        {
            Engine.Start();
            // A folder with a unique name holds the dictionary and list files, and the whole
            // folder is deleted at the end.
            string dir = Path.Combine(Path.GetTempPath(), "lang-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "user.dic"), list = Path.Combine(dir, "list.txt");
            // Each line is a numeric attribute, a tab and a word under a bracketed section
            // heading. The dictionary starts with Müller (attribute 0) in Names; the list adds
            // Bern (1) under Cities and Meier (4) under Names.
            File.WriteAllText(file, "[Names]\n0\tMüller\n");
            File.WriteAllText(list, "[Cities]\n1\tBern\n[Names]\n4\tMeier\n");
            using (Settings s = new Settings(Settings.Base))
            {
                int sid = s.SID;
                // UDState stays false until a dictionary file is attached, and the file name then
                // reads back unchanged.
                Assert.False(s.UDState);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetUserDictionary(sid, file));
                Assert.True(s.UDState);
                Assert.Equal(file, s.UserDictionary.fileName);
                // Items added without a section go to the default section, named Default.
                Assert.Equal("Default", s.UserDictionary.defaultSection);

                // Zürich with attribute 2 creates Default, so sections come in creation order
                // (Names, Default). Items across all sections come back as Müller then Zürich,
                // with their attributes in a parallel array.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecAddItemUD(sid, "Zürich", 2));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetAllSectionsUD(sid, out string[] sections));
                Assert.Equal(new[] { "Names", "Default" }, sections);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetAllItemsUD(sid, out string[] items, out uint[] attribs));
                Assert.Equal(new[] { "Müller", "Zürich" }, items);
                Assert.Equal(new uint[] { 0, 2 }, attribs);

                // With a null section and true, the list keeps its own sections: Cities is created
                // and Meier joins the existing Names. With Imported and false, every item of the
                // list goes into a single Imported section.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecAddListUD(sid, list, null, true));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecAddListUD(sid, list, "Imported", false));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetAllItemsUD(sid, "Names", out items, out attribs));
                Assert.Equal(new[] { "Müller", "Meier" }, items);
                // Sections count from 0 in the order Names, Default, Cities, Imported, so index 2
                // is Cities and index 4 is past the end.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetSection(sid, 2, out string name));
                Assert.Equal("Cities", name);
                Assert.Equal(RECERR.API_INDEX_ERR, RecAPI.kRecGetSection(sid, 4, out name));
                // The deprecated count reports 2, the size of Names. kRecGetSectItem takes a
                // section index and then an item index, so (0, 1) gives Meier with attribute 4.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetItemCount(sid, out UIntPtr count));
                Assert.Equal(2u, count.ToUInt32());
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetSectItem(sid, 0, 1, out string item, out uint flag));
                Assert.Equal(("Meier", 4u), (item, flag));
                // Imported joins its items with newlines, and its attribute is 5, from the items'
                // attributes 1 and 4.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetSectionContent(sid, "Imported", out string content, out uint attrib));
                Assert.Equal(("Bern\nMeier", 5u), (content, attrib));

                // Deleting needs both the word and its attribute, and deleting the same item again
                // is a parameter error. Default then has no items and reports SPL_NOMORE_WARN
                // instead of REC_OK, but the section itself remains.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecDeleteItemUD(sid, "Zürich", 2));
                Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecDeleteItemUD(sid, "Zürich", 2));
                Assert.Equal(RECERR.SPL_NOMORE_WARN, RecAPI.kRecGetAllItemsUD(sid, "Default", out items, out attribs));
            }

            // The file holds every change: another collection reads the same sections and items.
            using (Settings s = new Settings(Settings.Base))
            {
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetUserDictionary(s.SID, file));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetAllSectionsUD(s.SID, out string[] sections));
                // The order of sections survives reloading, and Default is still listed though it
                // is now empty.
                Assert.Equal(new[] { "Names", "Default", "Cities", "Imported" }, sections);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetAllItemsUD(s.SID, out string[] items, out uint[] attribs));
                // Items from all sections in section order: Names gives Müller and Meier, Cities
                // gives Bern, and Imported gives Bern and Meier again.
                Assert.Equal(new[] { "Müller", "Meier", "Bern", "Bern", "Meier" }, items);
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void CodePages_ListInfoConversionsAndCheck()
        {
            Engine.Start();
            // The code page list and CodePageInfo need no collection; UTF-8 is reported as a
            // multibyte output code page.
            Assert.Contains("CP1250", Settings.AllCodePages);
            CodePageInfo info = Settings.CodePageInfo("UTF-8");
            Assert.Equal("Unicode (UTF-8)", info.description);
            Assert.Equal(OUTCODEPAGETYPE.OCP_MULTIBYTE, info.type);

            using (Settings s = new Settings(Settings.Base))
            {
                // CodePage belongs to each collection, and both conversions below use the
                // collection's current code page.
                s.CodePage = "CP1250";
                Assert.Equal("CP1250", s.CodePage);
                // In CP1250 the letter converts to a single byte.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecConvertUnicode2CodePage(s.SID, 'ł', out byte[] bytes));
                Assert.Equal(new byte[] { 0xB3 }, bytes);
                // len is passed by reference and comes back as the count of input bytes used. Of
                // the two bytes given, only the first is read, so c is the letter and len is 1.
                UIntPtr len = UIntPtr.Zero;
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecConvertCodePage2Unicode(s.SID, new byte[] { 0xB3, 0x41 }, ref len, out char c));
                Assert.Equal(('ł', 1u), (c, len.ToUInt32()));

                // Under UTF-8 the same letter needs two bytes, and converting them back uses both,
                // so len is 2.
                s.CodePage = "UTF-8";
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecConvertUnicode2CodePage(s.SID, 'ł', out bytes));
                Assert.Equal(new byte[] { 0xC5, 0x82 }, bytes);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecConvertCodePage2Unicode(s.SID, bytes, ref len, out c));
                Assert.Equal(('ł', 2u), (c, len.ToUInt32()));

                // Polish letters beyond CP1252; German and the Polish 'ó' fit.
                s.SetLanguages(LANGUAGES.LANG_GER, LANGUAGES.LANG_POL);
                // kRecCheckCodePage fills the builder with the characters the enabled languages
                // need and the code page lacks, here the Polish letters in upper case and then
                // lower case.
                s.CodePage = "CP1252";
                StringBuilder missing = new StringBuilder(64);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecCheckCodePage(s.SID, missing));
                Assert.Equal("ĄĆĘŁŃŚŹŻąćęłńśźż", missing.ToString());
                // The builder is cleared first so the CP1252 result is not read again; under
                // CP1250 every needed letter fits, so it stays empty.
                s.CodePage = "CP1250";
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecCheckCodePage(s.SID, missing.Clear()));
                Assert.Equal("", missing.ToString());

                // A letter with no encoding in the current code page is a parameter error, and the
                // byte array comes back empty rather than null.
                Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecConvertUnicode2CodePage(s.SID, 'Ж', out bytes));
                Assert.Empty(bytes);
                // The wrapper turns an unknown code page name into a SettingException, whereas the
                // raw calls return error codes.
                Assert.Throws<SettingException>(() => s.CodePage = "EBCDIC-42");
            }
        }

        [Fact]
        public void BarCodes_NamesInfoSetGetAutoAndZone()
        {
            Engine.Start();
            // Every type from 0 up to BOUNDARIES is checked: its info's BarID and BarName must
            // equal the index and the name, and all names must differ.
            string[] names = new string[(int)BAR_TYPE.BOUNDARIES];
            for (int t = 0; t < names.Length; t++)
            {
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetBarTypeName((BAR_TYPE)t, out names[t]));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetBarInfo((BAR_TYPE)t, out BAR_INFO info));
                Assert.Equal((t, names[t]), (info.BarID, info.BarName));
            }
            Assert.Equal(names.Length, names.Distinct().Count());
            // Only bit 0 of BarFlags is compared: the test expects it set for QR and clear for
            // CODE39.
            RecAPI.kRecGetBarInfo(BAR_TYPE.QR, out BAR_INFO qr);
            RecAPI.kRecGetBarInfo(BAR_TYPE.CODE39, out BAR_INFO code39);
            Assert.Equal((1u, 0u), (qr.BarFlags & 1, code39.BarFlags & 1));

            using (Settings s = new Settings(Settings.Base))
            {
                // NONE stays on, and the lone UPC extension brings UPCA with it.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetBarTypes(s.SID, Bars(BAR_TYPE.CODE39, BAR_TYPE.PHARMACODE, BAR_TYPE.UPC_EXT5)));
                // Reading back gives the adjusted set in enum order, and the wrapper's BarTypes
                // reports the same indexes.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetBarTypes(s.SID, out BAR_ENA[] got));
                Assert.Equal("NONE,CODE39,UPCA,PHARMACODE,UPC_EXT5", Names(got));
                Assert.Equal(Enabled(got), Enabled(s.BarTypes));

                // The automatic set is narrower: PHARMACODE and UPC_EXT5, though enabled, are left
                // out of it.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetAutoBarTypes(s.SID, out BAR_ENA[] auto));
                Assert.Equal("NONE,CODE39,UPCA", Names(auto));

                // The wrapper takes bool[], so each BAR_ENA entry from Bars becomes true when it
                // is nonzero.
                s.BarTypes = Bars(BAR_TYPE.NONE, BAR_TYPE.QR).Select(b => b != 0).ToArray();
                // The 16x8 blank page gets two zones, each 8 pixels wide; only zone 1 gets bar
                // types of its own, with the flag argument true.
                IntPtr page = NewPage(s.SID, 16, 8, new byte[128]);
                ZONE zone = new ZONE();
                RecAPI.kRecInitZone(zone);
                zone.rectBBox = Rect(0, 0, 8, 8);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecInsertZone(page, IMAGEINDEX.II_CURRENT, zone, 0));
                zone.rectBBox = Rect(8, 0, 16, 8);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecInsertZone(page, IMAGEINDEX.II_CURRENT, zone, 1));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetZoneBarTypes(page, 1, Bars(BAR_TYPE.NONE, BAR_TYPE.EAN13), true));

                // Zone 0 has no set of its own, so it reports the collection's NONE,QR with both
                // flags false. Zone 1 reports its own NONE,EAN13 with binary and zoneLevel true,
                // and index 2 is past the two zones.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneBarTypes(s.SID, page, 0, out got, out bool binary, out bool zoneLevel));
                Assert.Equal(("NONE,QR", false, false), (Names(got), binary, zoneLevel));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneBarTypes(s.SID, page, 1, out got, out binary, out zoneLevel));
                Assert.Equal(("NONE,EAN13", true, true), (Names(got), binary, zoneLevel));
                Assert.Equal(RECERR.API_INDEX_ERR, RecAPI.kRecGetZoneBarTypes(s.SID, page, 2, out got, out binary, out zoneLevel));

                // After recognition the OCR zone at index 1 keeps the zone-level set and both
                // flags.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecRecognize(s.SID, page));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetOCRZoneBarTypes(s.SID, page, 1, out got, out binary, out zoneLevel));
                Assert.Equal(("NONE,EAN13", true, true), (Names(got), binary, zoneLevel));
                RecAPI.kRecFreeImg(page);
            }
        }

        [Fact]
        public void BarTypes_OutOfRangeTypeAndShortArraysRefused()
        {
            Engine.Start();
            // BOUNDARIES is one past the last type and -1 is below the first; both are refused,
            // and the name stays null.
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecGetBarTypeName(BAR_TYPE.BOUNDARIES, out string name));
            Assert.Null(name);
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecGetBarTypeName((BAR_TYPE)(-1), out name));
            // shortOne is one slot short of BOUNDARIES. Each call below passes it in a different
            // argument position, including the optional last one of kRecCheckBarTypes, and each is
            // refused with a parameter error.
            BAR_ENA[] full = Bars(BAR_TYPE.CODE39), shortOne = new BAR_ENA[(int)BAR_TYPE.BOUNDARIES - 1];
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecSetBarTypes(0, shortOne));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecCheckBarTypes(0, shortOne, full, null));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecCheckBarTypes(0, full, shortOne, null));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecCheckBarTypes(0, full, full, shortOne));
            Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecSetZoneBarTypes(IntPtr.Zero, 0, shortOne, false));
        }

        [Fact]
        public void CheckBarTypes_WithoutPreviousEnablesUpca_WithPreviousUndoesRefusedChange()
        {
            Engine.Start();
            // The output array must have full length, since the engine fills one slot per type.
            BAR_ENA[] output = new BAR_ENA[(int)BAR_TYPE.BOUNDARIES];
            // With no previous set, the lone extension brings in UPCA, and NONE comes on as well.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecCheckBarTypes(0, Bars(BAR_TYPE.UPC_EXT2), output, null));
            Assert.Equal("NONE,UPCA,UPC_EXT2", Names(output));

            // UPCA turned off under an extension that was on: UPCA stays on.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecCheckBarTypes(0, Bars(BAR_TYPE.NONE, BAR_TYPE.UPC_EXT5), output, Bars(BAR_TYPE.NONE, BAR_TYPE.UPCA, BAR_TYPE.UPC_EXT5)));
            Assert.Equal("NONE,UPCA,UPC_EXT5", Names(output));
            // An extension turned on without UPCA stays off; nothing else is switched on.
            Assert.Equal(RECERR.REC_OK, RecAPI.kRecCheckBarTypes(0, Bars(BAR_TYPE.CODE128, BAR_TYPE.UPC_EXT2), output, Bars(BAR_TYPE.NONE)));
            // CODE128 passes through unchanged; UPC_EXT2, asked for without UPCA, is dropped.
            Assert.Equal("NONE,CODE128", Names(output));
        }

        [Fact]
        public void Handwriting_ParamsLocateAndPage()
        {
            Engine.Start();
            using (Settings s = new Settings(Settings.Base))
            {
                // The constructor arguments are height, width and space, in that order, as read
                // back through HNRBoxData; the true argument sets HNRSpaceInclusion.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecSetHnrParams(s.SID, new HNR_BOXDATA(40, 30, 5), true));
                Assert.Equal((40, 30, 5), (s.HNRBoxData.box_height, s.HNRBoxData.box_width, s.HNRBoxData.box_space));
                Assert.True(s.HNRSpaceInclusion);
                // A negative height is refused, and the stored box data stays as it was.
                Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecSetHnrParams(s.SID, new HNR_BOXDATA(-1, 30, 5), false));
                Assert.Equal(40, s.HNRBoxData.box_height);

                // Each byte is its index times three, cast to byte, so pixels differ along every
                // row and a cropped area can be compared byte by byte with its source; row 2,
                // column 8 is index 40, value 120.
                byte[] grey = new byte[16 * 8];
                for (int i = 0; i < grey.Length; i++)
                {
                    grey[i] = (byte)(i * 3);
                }
                IntPtr page = NewPage(s.SID, 16, 8, grey);
                ZONE zone = new ZONE();
                RecAPI.kRecInitZone(zone);
                zone.rectBBox = Rect(0, 0, 8, 8);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecInsertZone(page, IMAGEINDEX.II_CURRENT, zone, 0));

                // A handwriting box inside zone 0 marks that zone FM_HANDPRINT. A box outside
                // every zone then adds a zone at index 1 with exactly that rectangle.
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecLocateHandwriting(s.SID, page, default, Rect(1, 1, 5, 5)));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneInfo(page, IMAGEINDEX.II_CURRENT, out ZONE z0, 0));
                Assert.Equal(FILLINGMETHOD.FM_HANDPRINT, z0.fm);
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecLocateHandwriting(s.SID, page, default, Rect(10, 2, 14, 6)));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetZoneInfo(page, IMAGEINDEX.II_CURRENT, out ZONE z1, 1));
                Assert.Equal((Rect(10, 2, 14, 6), FILLINGMETHOD.FM_HANDPRINT), (z1.rectBBox, z1.fm));

                // The handwriting page is a crop: the box (8,2)-(16,6) gives an 8x4 image whose
                // rows are source rows 2 to 5 from column 8, compared over the first 32 bytes (4
                // rows of 8).
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecCreateHandwritingPage(s.SID, page, out IntPtr hw, default, Rect(8, 2, 16, 6)));
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecGetImgArea(s.SID, hw, IMAGEINDEX.II_CURRENT, out IMG_INFO info, out byte[] pixels));
                Assert.Equal((8, 4), (info.Size.cx, info.Size.cy));
                Assert.Equal(Enumerable.Range(2, 4).SelectMany(y => grey.Skip(y * 16 + 8).Take(8)), pixels.Take(32));
                // A box lying outside the 16-pixel-wide page is refused, and the handle comes back
                // zero.
                Assert.Equal(RECERR.API_PARAMETER_ERR, RecAPI.kRecCreateHandwritingPage(s.SID, page, out IntPtr none, default, Rect(20, 0, 30, 8)));
                Assert.Equal(IntPtr.Zero, none);
                // The crop is an image of its own, so it is freed separately from its source page.
                RecAPI.kRecFreeImg(hw);
                RecAPI.kRecFreeImg(page);
            }
        }
    }
}
