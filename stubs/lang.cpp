// lang.cpp - stand-in of the recognition engine, not the engine.
// Languages, spelling, user dictionaries, code pages, bar types and handwriting. Plain rules:
// - Languages are a small table (name, ISO 639-1 code, code page, spell dictionary, the letters
//   beyond ASCII they use). The enabled ones are the Kernel.Languages setting of the session
//   (bool array of CURRENT_LANGUAGE). A page remembers the languages it was recognised with
//   (Page::languages, a LANG_ENA array); a page never recognised has none.
// - kRecFindLanguageEx finds one language by its name or ISO code, case aside; kRecFindLanguages
//   marks the languages of the info's code page (0: any) that have a spell dictionary when the
//   info asks for one.
// - Spell languages are the table's languages with a spell dictionary; vertical dictionaries are
//   a small table of descriptions, each of one language, chosen per session.
// - A user dictionary is a plain UTF-8 text file of sections and items:
//       # comment
//       [section name]
//       attribute<TAB>item text
//   Items before any section line, and items added without a section, go to the default section
//   "Default". Every change is written back to the file; a missing file is an empty dictionary.
//   A list file has the same format; loading it keeps its sections, or puts every item into the
//   one section given. An item already in its section is not added twice: its attribute is
//   replaced. A section's content is its items, one a line; its attribute is its items'
//   attributes or-ed together.
// - Code pages are a few named ones converted by iconv; each session has its own (CP1252 first).
//   Checking the code page lists the letters of the session's enabled languages it cannot hold.
// - Bar types are a table of names and flags for BAR_TYPE 0..40, enabled per session in the
//   Kernel.OcrMgr.BarTypes setting. The check rule (RecAPI.cs): NONE cannot be disabled, and the
//   UPC extensions cannot be enabled alone. Without a previous state the check enables UPCA for
//   an extension left alone; with one nothing is switched automatically: a change the rules
//   refuse is undone (UPCA turned off under an extension that was on stays on, an extension
//   turned on without UPCA stays off). Setting bar types applies the rule without a previous
//   state. Automatic bar types are the enabled ones the stand-in tells apart (BARF_AUTO). A zone
//   with its own bar types (Zone::barEna) uses those, else the session's.
// - The per-session code page, vertical dictionaries and user dictionary live in this file, not in
//   the settings tree: a new collection starts without them.
// - Handwriting: kRecSetHnrParams writes the Kernel.Ocr.HNR settings. Locating handwriting
//   marks the user zone that holds the rectangle's centre as handprint (FM_HANDPRINT; a new zone
//   of the rectangle when none does); a handwriting page is a new page of the rectangle's pixels.
//   The modes of both calls are not used.
#include "recapi.h"

#include <iconv.h>

namespace
{
    std::mutex lock;

    constexpr int32_t NLANG = LANGUAGES::CURRENT_LANGUAGE;
    constexpr int32_t NBAR = BAR_TYPE::BOUNDARIES;

    struct Language { int32_t id; const char* name; const char* iso2; int32_t codePage; int32_t spell; const char16_t* letters; };
    const Language languages[] = {
        { LANGUAGES::LANG_ENG, "English", "en", 1252, 1, u"" },
        { LANGUAGES::LANG_GER, "German", "de", 1252, 1, u"ÄÖÜäöüß" },
        { LANGUAGES::LANG_FRE, "French", "fr", 1252, 1, u"ÀÂÆÇÈÉÊËÎÏÔŒÙÛÜŸàâæçèéêëîïôœùûüÿ" },
        { LANGUAGES::LANG_ITA, "Italian", "it", 1252, 1, u"ÀÈÉÌÒÙàèéìòù" },
        { LANGUAGES::LANG_SPA, "Spanish", "es", 1252, 1, u"ÁÉÍÑÓÚÜáéíñóúü" },
        { LANGUAGES::LANG_POR, "Portuguese", "pt", 1252, 0, u"ÀÁÂÃÇÉÊÍÓÔÕÚàáâãçéêíóôõú" },
        { LANGUAGES::LANG_DUT, "Dutch", "nl", 1252, 1, u"ÉËÏÓÖÜéëïóöü" },
        { LANGUAGES::LANG_POL, "Polish", "pl", 1250, 0, u"ĄĆĘŁŃÓŚŹŻąćęłńóśźż" },
        { LANGUAGES::LANG_RUS, "Russian", "ru", 1251, 1,
          u"АБВГДЕЁЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯабвгдеёжзийклмнопрстуфхцчшщъыьэюя" },
    };

    const Language* findLanguage(int32_t id)
    {
        for (const Language& l : languages)
            if (l.id == id)
                return &l;
        return nullptr;
    }

    struct VDict { int32_t lang; const char* desc; };
    const VDict vdicts[] = {
        { LANGUAGES::LANG_ENG, "Medical (English)" },
        { LANGUAGES::LANG_ENG, "Legal (English)" },
        { LANGUAGES::LANG_GER, "Legal (German)" },
        { LANGUAGES::LANG_FRE, "Finance (French)" },
    };
    std::map<int32_t, std::vector<std::string>> sessionVDicts;

    struct CodePage { const char* name; const char* desc; int32_t type; };
    const CodePage codePages[] = {
        { "CP1252", "Western European (Windows)", OUTCODEPAGETYPE::OCP_SINGLEBYTE },
        { "CP1250", "Central European (Windows)", OUTCODEPAGETYPE::OCP_SINGLEBYTE },
        { "CP1251", "Cyrillic (Windows)", OUTCODEPAGETYPE::OCP_SINGLEBYTE },
        { "CP437", "United States (DOS)", OUTCODEPAGETYPE::OCP_SINGLEBYTE },
        { "UTF-8", "Unicode (UTF-8)", OUTCODEPAGETYPE::OCP_MULTIBYTE },
    };
    std::map<int32_t, std::string> sessionCodePage;
    size_t nextSpell = 0, nextVDict = 0, nextCodePage = 0;

    // Bar flags: bit 0 two-dimensional, bit 1 told apart in automatic detection, bit 2 an
    // extension of UPC that cannot be enabled alone.
    constexpr uint32_t BARF_2D = 1, BARF_AUTO = 2, BARF_UPCEXT = 4;
    struct Bar { const char* name; uint32_t flags; };
    const Bar bars[NBAR] = {
        { "None", BARF_AUTO }, { "Code 39", BARF_AUTO }, { "Code 128", BARF_AUTO },
        { "EAN-13", BARF_AUTO }, { "UPC-A", BARF_AUTO }, { "Interleaved 2 of 5", BARF_AUTO },
        { "PDF417", BARF_2D | BARF_AUTO }, { "QR Code", BARF_2D | BARF_AUTO },
        { "Data Matrix", BARF_2D | BARF_AUTO }, { "EAN-8", BARF_AUTO }, { "UPC-E", BARF_AUTO },
        { "Codabar", BARF_AUTO }, { "Code 93", BARF_AUTO }, { "Code 39 Full ASCII", 0 },
        { "Code 11", 0 }, { "MSI Plessey", 0 }, { "Industrial 2 of 5", 0 }, { "Matrix 2 of 5", 0 },
        { "Datalogic 2 of 5", 0 }, { "Patch Code", 0 }, { "Pharmacode", 0 }, { "Telepen", 0 },
        { "POSTNET", BARF_AUTO }, { "PLANET", BARF_AUTO }, { "Intelligent Mail", BARF_AUTO },
        { "RM4SCC", BARF_AUTO }, { "Australia Post", BARF_AUTO }, { "KIX", 0 },
        { "Aztec", BARF_2D | BARF_AUTO }, { "MaxiCode", BARF_2D | BARF_AUTO },
        { "MicroPDF417", BARF_2D | BARF_AUTO }, { "Micro QR Code", BARF_2D | BARF_AUTO },
        { "GS1 DataBar", BARF_AUTO }, { "GS1 DataBar Limited", BARF_AUTO },
        { "GS1 DataBar Expanded", BARF_AUTO }, { "Codablock F", BARF_2D }, { "DotCode", BARF_2D },
        { "UPC 2-digit extension", BARF_UPCEXT }, { "UPC 5-digit extension", BARF_UPCEXT },
        { "GS1-128", 0 }, { "Code 16K", BARF_2D },
    };

    // The check rule of kRecCheckBarTypes (see the top of this file).
    void checkBars(const int32_t* in, int32_t* out, const int32_t* prev)
    {
        for (int32_t i = 0; i < NBAR; ++i)
            out[i] = in[i] ? BAR_ENA::BAR_ENABLED : BAR_ENA::BAR_DISABLED;
        out[BAR_TYPE::NONE] = BAR_ENA::BAR_ENABLED;
        for (int32_t i = 0; i < NBAR; ++i)
        {
            if (!(bars[i].flags & BARF_UPCEXT) || !out[i] || out[BAR_TYPE::UPCA])
                continue;
            if (!prev)
                out[BAR_TYPE::UPCA] = BAR_ENA::BAR_ENABLED;
            else if (prev[BAR_TYPE::UPCA] && prev[i])
                out[BAR_TYPE::UPCA] = BAR_ENA::BAR_ENABLED;
            else
                out[i] = BAR_ENA::BAR_DISABLED;
        }
    }

    // Copies the n flags of the array setting name of sid to out.
    RECERR_T getFlags(int32_t sid, const char* name, int32_t n, int32_t* out)
    {
        std::vector<int32_t> v = stsGetIntArray(sid, name);
        if (!out || v.size() != (size_t)n)
            return setErr(RECERR::API_PARAMETER_ERR, "bad session or array");
        std::copy(v.begin(), v.end(), out);
        return ok();
    }

    RECERR_T setFlags(int32_t sid, const char* name, const std::vector<int32_t>& v)
    {
        return stsSetIntArray(sid, name, v) ? ok() : setErr(RECERR::API_PARAMETER_ERR, "bad session");
    }

    std::string lower(std::string s)
    {
        for (char& c : s)
            c = (char)tolower((unsigned char)c);
        return s;
    }

    void putU16(char16_t* buf, int32_t bytes, const std::u16string& s)
    {
        if (!buf || bytes < 2)
            return;
        size_t n = std::min(s.size(), (size_t)bytes / 2 - 1);
        memcpy(buf, s.data(), n * sizeof(char16_t));
        buf[n] = 0;
    }

    void putStr(char* buf, int32_t size, const std::string& s)
    {
        if (!buf || size < 1)
            return;
        size_t n = std::min(s.size(), (size_t)size - 1);
        memcpy(buf, s.data(), n);
        buf[n] = 0;
    }

    // Converts in (code from) to code to with iconv; false when any of it cannot be converted.
    bool convert(const char* from, const char* to, const std::string& in, std::string& out)
    {
        iconv_t cd = iconv_open(to, from);
        if (cd == (iconv_t)-1)
            return false;
        char buf[64];
        char* ip = (char*)in.data();
        char* op = buf;
        size_t il = in.size(), ol = sizeof buf;
        size_t r = iconv(cd, &ip, &il, &op, &ol);
        iconv_close(cd);
        out.assign(buf, op - buf);
        return r != (size_t)-1 && il == 0;
    }

    std::string u16bytes(const std::u16string& s)
    {
        std::string b;
        for (char16_t c : s)
            b += (char)(c & 0xFF), b += (char)(c >> 8);
        return b;
    }

    std::string codePageOf(int32_t sid)
    {
        auto it = sessionCodePage.find(sid);
        return it == sessionCodePage.end() ? codePages[0].name : it->second;
    }

    // ---- user dictionaries ----
    typedef std::vector<std::pair<std::u16string, uint32_t>> Items;
    struct Section { std::u16string name; Items items; };
    struct UserDict
    {
        std::string file;
        std::u16string defSection = u"Default";
        std::vector<Section> sections;
        size_t nextSection = 0;
        Items walk;
        size_t nextItem = 0;
    };
    std::map<int32_t, UserDict> dicts;

    Section& sectionOf(UserDict& d, const std::u16string& name)
    {
        for (Section& s : d.sections)
            if (s.name == name)
                return s;
        d.sections.push_back({ name, {} });
        return d.sections.back();
    }

    void addItem(Section& s, const std::u16string& text, uint32_t attrib)
    {
        for (auto& it : s.items)
            if (it.first == text)
            {
                it.second = attrib;
                return;
            }
        s.items.push_back({ text, attrib });
    }

    // Reads the file format above into d; into is the section for every item, or null to keep
    // the file's sections.
    void parseDict(UserDict& d, const std::string& data, const std::u16string* into)
    {
        std::u16string section = d.defSection;
        size_t pos = 0;
        while (pos < data.size())
        {
            size_t end = data.find('\n', pos);
            std::string line = data.substr(pos, end == std::string::npos ? std::string::npos : end - pos);
            pos = end == std::string::npos ? data.size() : end + 1;
            if (!line.empty() && line.back() == '\r')
                line.pop_back();
            if (line.empty() || line[0] == '#')
                continue;
            if (line[0] == '[' && line.back() == ']')
            {
                section = toU16(line.substr(1, line.size() - 2));
                if (!into)
                    sectionOf(d, section);
                continue;
            }
            size_t tab = line.find('\t');
            uint32_t attrib = tab == std::string::npos ? 0 : (uint32_t)strtoul(line.c_str(), nullptr, 10);
            std::string text = tab == std::string::npos ? line : line.substr(tab + 1);
            addItem(sectionOf(d, into ? *into : section), toU16(text), attrib);
        }
    }

    bool saveDict(const UserDict& d)
    {
        if (d.file.empty())
            return true;
        std::string out = "# user dictionary: \"[name]\" starts a section, each other line is attribute<TAB>item\n";
        for (const Section& s : d.sections)
        {
            out += "[" + toU8(s.name) + "]\n";
            for (const auto& it : s.items)
                out += std::to_string(it.second) + "\t" + toU8(it.first) + "\n";
        }
        return fileWrite(d.file, std::vector<uint8_t>(out.begin(), out.end()));
    }

    RECERR_T nextItem(UserDict& d, char16_t* buf, int32_t bytes, uint32_t* attrib)
    {
        putU16(buf, bytes, u"");
        if (attrib)
            *attrib = 0;
        if (d.nextItem >= d.walk.size())
            return setErr(RECERR::SPL_NOMORE_WARN, "no more items");
        putU16(buf, bytes, d.walk[d.nextItem].first);
        if (attrib)
            *attrib = d.walk[d.nextItem].second;
        ++d.nextItem;
        return ok();
    }

    RECERR_T nextSection(UserDict& d, char16_t* buf, int32_t bytes)
    {
        putU16(buf, bytes, u"");
        if (d.nextSection >= d.sections.size())
            return setErr(RECERR::SPL_NOMORE_WARN, "no more sections");
        putU16(buf, bytes, d.sections[d.nextSection++].name);
        return ok();
    }

    RECERR_T zoneBars(int32_t sid, void* hPage, int32_t nZone, bool ocr, int32_t* ena, BOOL32* binary, BOOL32* zoneLevel)
    {
        if (!isPage(hPage) || !ena)
            return setErr(RECERR::API_PARAMETER_ERR, "bad page or array");
        std::vector<Zone>& zones = ocr ? ((Page*)hPage)->ocrZones : ((Page*)hPage)->zones;
        if (nZone < 0 || nZone >= (int32_t)zones.size())
            return setErr(RECERR::API_INDEX_ERR, "no such zone");
        const Zone& z = zones[nZone];
        bool own = z.barEna.size() == (size_t)NBAR;
        std::vector<int32_t> v = own ? z.barEna : stsGetIntArray(sid, "Kernel.OcrMgr.BarTypes");
        if (v.size() != (size_t)NBAR)
            return setErr(RECERR::API_PARAMETER_ERR, "bad session");
        std::copy(v.begin(), v.end(), ena);
        if (binary)
            *binary = own ? z.barBinary : 0;
        if (zoneLevel)
            *zoneLevel = own ? 1 : 0;
        return ok();
    }

    bool clipRect(const Img& img, const RECT* in, RECT& r)
    {
        r = { std::max(in->left, 0), std::max(in->top, 0), std::min(in->right, img.w), std::min(in->bottom, img.h) };
        return r.left < r.right && r.top < r.bottom;
    }
}

// ---- languages ----

RECAPI RECERR_T kRecSetLanguages(int32_t sid, const int32_t* pLanguages)
{
    std::lock_guard<std::mutex> g(lock);
    if (!pLanguages)
        return setErr(RECERR::API_PARAMETER_ERR, "no language array");
    std::vector<int32_t> v(NLANG);
    for (int32_t i = 0; i < NLANG; ++i)
        v[i] = pLanguages[i] ? LANG_ENA::LANG_ENABLED : LANG_ENA::LANG_DISABLED;
    return setFlags(sid, "Kernel.Languages", v);
}

RECAPI RECERR_T kRecGetLanguages(int32_t sid, int32_t* pLanguages)
{
    std::lock_guard<std::mutex> g(lock);
    return getFlags(sid, "Kernel.Languages", NLANG, pLanguages);
}

RECAPI RECERR_T kRecGetPageLanguages(void* hPage, int32_t* pLanguages)
{
    std::lock_guard<std::mutex> g(lock);
    if (!isPage(hPage) || !pLanguages)
        return setErr(RECERR::API_PARAMETER_ERR, "bad page or array");
    const std::vector<int32_t>& v = ((Page*)hPage)->languages;
    for (int32_t i = 0; i < NLANG; ++i)
        pLanguages[i] = i < (int32_t)v.size() && v[i] ? LANG_ENA::LANG_ENABLED : LANG_ENA::LANG_DISABLED;
    return ok();
}

RECAPI RECERR_T kRecGetLanguagesPlus(int32_t sid, char16_t* pOcrLplus, int32_t size)
{
    std::lock_guard<std::mutex> g(lock);
    putU16(pOcrLplus, size, stsGetUString(sid, "Kernel.Chr.LanguagesPlus"));
    return ok();
}

RECAPI RECERR_T kRecGetFilterPlus(int32_t sid, char16_t* pFilterPlus, int32_t size)
{
    std::lock_guard<std::mutex> g(lock);
    putU16(pFilterPlus, size, stsGetUString(sid, "Kernel.Chr.FilterPlus"));
    return ok();
}

RECAPI RECERR_T kRecGetLanguageInfo(int32_t lang, LANGUAGE_INFO* pInfo)
{
    const Language* l = findLanguage(lang);
    if (!l || !pInfo)
        return setErr(RECERR::API_PARAMETER_ERR, "no such language");
    pInfo->codePage = l->codePage;
    pInfo->spellDict = l->spell;
    return ok();
}

RECAPI RECERR_T kRecFindLanguageEx(int32_t coding, const char* pLangName, int32_t* pLanguage, int32_t* pLanguages)
{
    if (pLanguage)
        *pLanguage = NLANG;
    if (pLanguages)
        std::fill(pLanguages, pLanguages + NLANG, LANG_ENA::LANG_DISABLED);
    if (!pLangName || (coding != LANGUAGE_CODE::LCODE_NAME && coding != LANGUAGE_CODE::LCODE_ISO2))
        return setErr(RECERR::API_PARAMETER_ERR, "bad coding or name");
    for (const Language& l : languages)
        if (lower(coding == LANGUAGE_CODE::LCODE_NAME ? l.name : l.iso2) == lower(pLangName))
        {
            if (pLanguage)
                *pLanguage = l.id;
            if (pLanguages)
                pLanguages[l.id] = LANG_ENA::LANG_ENABLED;
            return ok();
        }
    return setErr(RECERR::API_PARAMETER_ERR, "no such language");
}

RECAPI RECERR_T kRecFindLanguages(const LANGUAGE_INFO* pInfo, int32_t* pLanguages)
{
    if (!pInfo || !pLanguages)
        return setErr(RECERR::API_PARAMETER_ERR, "no info or array");
    std::fill(pLanguages, pLanguages + NLANG, LANG_ENA::LANG_DISABLED);
    for (const Language& l : languages)
        if ((pInfo->codePage == 0 || pInfo->codePage == l.codePage) && (!pInfo->spellDict || l.spell))
            pLanguages[l.id] = LANG_ENA::LANG_ENABLED;
    return ok();
}

// ---- spelling and vertical dictionaries ----

RECAPI RECERR_T kRecGetNextSpellLanguage(int32_t* pLang)
{
    std::lock_guard<std::mutex> g(lock);
    while (nextSpell < sizeof languages / sizeof languages[0] && !languages[nextSpell].spell)
        ++nextSpell;
    if (nextSpell >= sizeof languages / sizeof languages[0])
        return setErr(RECERR::SPL_NOMORE_WARN, "no more spell languages");
    if (pLang)
        *pLang = languages[nextSpell].id;
    ++nextSpell;
    return ok();
}

RECAPI RECERR_T kRecGetFirstSpellLanguage(int32_t* pLang)
{
    {
        std::lock_guard<std::mutex> g(lock);
        nextSpell = 0;
    }
    return kRecGetNextSpellLanguage(pLang);
}

RECAPI RECERR_T kRecGetNextVerticalDict(int32_t* pLang, char* pDictDesc)
{
    std::lock_guard<std::mutex> g(lock);
    putStr(pDictDesc, 64, "");
    if (nextVDict >= sizeof vdicts / sizeof vdicts[0])
        return setErr(RECERR::SPL_NOMORE_WARN, "no more vertical dictionaries");
    if (pLang)
        *pLang = vdicts[nextVDict].lang;
    putStr(pDictDesc, 64, vdicts[nextVDict++].desc);
    return ok();
}

RECAPI RECERR_T kRecGetFirstVerticalDict(int32_t* pLang, char* pDictDesc)
{
    {
        std::lock_guard<std::mutex> g(lock);
        nextVDict = 0;
    }
    return kRecGetNextVerticalDict(pLang, pDictDesc);
}

RECAPI RECERR_T kRecSetVerticalDictionaries(int32_t sid, const VDICTDESC* pDescrs, int32_t nDescrs)
{
    std::lock_guard<std::mutex> g(lock);
    if (nDescrs < 0 || (nDescrs > 0 && !pDescrs))
        return setErr(RECERR::API_PARAMETER_ERR, "bad list");
    std::vector<std::string> chosen;
    for (int32_t i = 0; i < nDescrs; ++i)
    {
        std::string d(pDescrs[i].desc, strnlen(pDescrs[i].desc, sizeof pDescrs[i].desc));
        bool known = false;
        for (const VDict& v : vdicts)
            known = known || d == v.desc;
        if (!known)
            return setErr(RECERR::API_PARAMETER_ERR, "no such vertical dictionary");
        chosen.push_back(d);
    }
    sessionVDicts[sid] = chosen;
    return ok();
}

RECAPI RECERR_T kRecGetVerticalDictionaries(int32_t sid, VDICTDESC* pDescrs, int32_t nDescrs, int32_t* pnDescrs)
{
    std::lock_guard<std::mutex> g(lock);
    const std::vector<std::string>& v = sessionVDicts[sid];
    int32_t n = (int32_t)v.size();
    if (pDescrs)
    {
        n = std::min(n, std::max(nDescrs, 0));
        for (int32_t i = 0; i < n; ++i)
            putStr(pDescrs[i].desc, sizeof pDescrs[i].desc, v[i]);
    }
    if (pnDescrs)
        *pnDescrs = n;
    return ok();
}

// ---- user dictionary ----

RECAPI RECERR_T kRecSetUserDictionary(int32_t sid, const char* pFilename, const char* pDefaultSection)
{
    std::lock_guard<std::mutex> g(lock);
    UserDict d;
    if (pDefaultSection && *pDefaultSection)
        d.defSection = toU16(pDefaultSection);
    if (pFilename && *pFilename)
    {
        d.file = pFilename;
        std::vector<uint8_t> data;
        if (fileRead(d.file, data))
            parseDict(d, std::string(data.begin(), data.end()), nullptr);
    }
    dicts[sid] = d;
    return ok();
}

RECAPI RECERR_T kRecGetUserDictionary(int32_t sid, char* pFilename, int32_t fnSize, char* pSection, int32_t sectSize)
{
    std::lock_guard<std::mutex> g(lock);
    const UserDict& d = dicts[sid];
    putStr(pFilename, fnSize, d.file);
    putStr(pSection, sectSize, toU8(d.defSection));
    return ok();
}

RECAPI RECERR_T kRecGetUDState(int32_t sid, BOOL32* state)
{
    std::lock_guard<std::mutex> g(lock);
    if (!state)
        return setErr(RECERR::API_PARAMETER_ERR, "no state");
    *state = dicts[sid].file.empty() ? 0 : 1;
    return ok();
}

RECAPI RECERR_T kRecGetFirstSectionUD(int32_t sid, char16_t* pSection, int32_t size)
{
    std::lock_guard<std::mutex> g(lock);
    dicts[sid].nextSection = 0;
    return nextSection(dicts[sid], pSection, size);
}

RECAPI RECERR_T kRecGetNextSectionUD(int32_t sid, char16_t* pSection, int32_t size)
{
    std::lock_guard<std::mutex> g(lock);
    return nextSection(dicts[sid], pSection, size);
}

RECAPI RECERR_T kRecGetFirstItemUD(int32_t sid, const char16_t* pSection, char16_t* pUDitem, int32_t size, uint32_t* pitemattrib)
{
    std::lock_guard<std::mutex> g(lock);
    UserDict& d = dicts[sid];
    d.walk.clear();
    d.nextItem = 0;
    for (const Section& s : d.sections)
        if (!pSection || s.name == pSection)
            d.walk.insert(d.walk.end(), s.items.begin(), s.items.end());
    return nextItem(d, pUDitem, size, pitemattrib);
}

RECAPI RECERR_T kRecGetNextItemUD(int32_t sid, char16_t* pUDitem, int32_t size, uint32_t* pitemattrib)
{
    std::lock_guard<std::mutex> g(lock);
    return nextItem(dicts[sid], pUDitem, size, pitemattrib);
}

RECAPI RECERR_T kRecAddItemUD(int32_t sid, const char16_t* pSection, const char16_t* pUDitem, uint32_t itemattrib)
{
    std::lock_guard<std::mutex> g(lock);
    UserDict& d = dicts[sid];
    if (!pUDitem || !*pUDitem)
        return setErr(RECERR::API_PARAMETER_ERR, "empty item");
    addItem(sectionOf(d, pSection ? std::u16string(pSection) : d.defSection), pUDitem, itemattrib);
    return saveDict(d) ? ok() : setErr(RECERR::IMF_FILE_ERR, "cannot write the user dictionary");
}

RECAPI RECERR_T kRecDeleteItemUD(int32_t sid, const char16_t* pSection, const char16_t* pUDitem, uint32_t itemattrib)
{
    std::lock_guard<std::mutex> g(lock);
    UserDict& d = dicts[sid];
    std::u16string name = pSection ? std::u16string(pSection) : d.defSection;
    for (Section& s : d.sections)
        for (size_t i = 0; s.name == name && pUDitem && i < s.items.size(); ++i)
            if (s.items[i].first == pUDitem)
            {
                s.items.erase(s.items.begin() + i);
                return saveDict(d) ? ok() : setErr(RECERR::IMF_FILE_ERR, "cannot write the user dictionary");
            }
    return setErr(RECERR::API_PARAMETER_ERR, "no such item");
}

RECAPI RECERR_T kRecAddListUD(int32_t sid, const char* filename, const char* section)
{
    std::lock_guard<std::mutex> g(lock);
    UserDict& d = dicts[sid];
    std::vector<uint8_t> data;
    if (!filename || !fileRead(filename, data))
        return setErr(RECERR::IMF_FILE_ERR, "cannot read the list file");
    bool keep = section == (const char*)(intptr_t)-1;
    std::u16string into = keep || !section ? d.defSection : toU16(section);
    parseDict(d, std::string(data.begin(), data.end()), keep ? nullptr : &into);
    return saveDict(d) ? ok() : setErr(RECERR::IMF_FILE_ERR, "cannot write the user dictionary");
}

RECAPI RECERR_T kRecGetSection(int32_t sid, int32_t nSectIndex, char* pSectName, int32_t size)
{
    std::lock_guard<std::mutex> g(lock);
    UserDict& d = dicts[sid];
    putStr(pSectName, size, "");
    if (nSectIndex < 0 || nSectIndex >= (int32_t)d.sections.size())
        return setErr(RECERR::API_INDEX_ERR, "no such section");
    putStr(pSectName, size, toU8(d.sections[nSectIndex].name));
    return ok();
}

RECAPI RECERR_T kRecGetSectItem(int32_t sid, uint32_t nSectIndex, uint32_t nItemIndex, char16_t* pItem, int32_t size, uint32_t* pFlag)
{
    std::lock_guard<std::mutex> g(lock);
    UserDict& d = dicts[sid];
    putU16(pItem, size, u"");
    if (pFlag)
        *pFlag = 0;
    if (nSectIndex >= d.sections.size() || nItemIndex >= d.sections[nSectIndex].items.size())
        return setErr(RECERR::API_INDEX_ERR, "no such item");
    putU16(pItem, size, d.sections[nSectIndex].items[nItemIndex].first);
    if (pFlag)
        *pFlag = d.sections[nSectIndex].items[nItemIndex].second;
    return ok();
}

RECAPI RECERR_T kRecGetItemCount(int32_t sid, uint32_t nSectIndex, size_t* pItemCount)
{
    std::lock_guard<std::mutex> g(lock);
    UserDict& d = dicts[sid];
    if (pItemCount)
        *pItemCount = 0;
    if (nSectIndex >= d.sections.size() || !pItemCount)
        return setErr(RECERR::API_INDEX_ERR, "no such section");
    *pItemCount = d.sections[nSectIndex].items.size();
    return ok();
}

RECAPI RECERR_T kRecGetSectionContentW(int32_t sid, const char16_t* section, char16_t** pString, uint32_t* pAttrib)
{
    std::lock_guard<std::mutex> g(lock);
    if (pString)
        *pString = nullptr;
    if (pAttrib)
        *pAttrib = 0;
    for (const Section& s : dicts[sid].sections)
        if (section && s.name == section)
        {
            std::u16string text;
            uint32_t attrib = 0;
            for (const auto& it : s.items)
                text += (text.empty() ? u"" : u"\n") + it.first, attrib |= it.second;
            if (pString)
                *pString = recDupU16(text);
            if (pAttrib)
                *pAttrib = attrib;
            return ok();
        }
    return setErr(RECERR::API_PARAMETER_ERR, "no such section");
}

// ---- code pages ----

RECAPI RECERR_T kRecGetCodePage(int32_t sid, char16_t* pCodePageName, int32_t size)
{
    std::lock_guard<std::mutex> g(lock);
    putU16(pCodePageName, size, toU16(codePageOf(sid)));
    return ok();
}

RECAPI RECERR_T kRecSetCodePage(int32_t sid, const char* pCodePageName)
{
    std::lock_guard<std::mutex> g(lock);
    for (const CodePage& c : codePages)
        if (pCodePageName && lower(c.name) == lower(pCodePageName))
        {
            sessionCodePage[sid] = c.name;
            return ok();
        }
    return setErr(RECERR::API_PARAMETER_ERR, "no such code page");
}

RECAPI RECERR_T kRecGetCodePageInfo(const char16_t* pCodePageName, char16_t* pDesc, int32_t size, int32_t* pCodePageType)
{
    putU16(pDesc, size, u"");
    for (const CodePage& c : codePages)
        if (pCodePageName && lower(c.name) == lower(toU8(pCodePageName)))
        {
            putU16(pDesc, size, toU16(c.desc));
            if (pCodePageType)
                *pCodePageType = c.type;
            return ok();
        }
    return setErr(RECERR::API_PARAMETER_ERR, "no such code page");
}

RECAPI RECERR_T kRecCheckCodePage(int32_t sid, char16_t* pMissingChrs, int32_t size)
{
    std::lock_guard<std::mutex> g(lock);
    std::vector<int32_t> ena = stsGetIntArray(sid, "Kernel.Languages");
    std::string cp = codePageOf(sid), bytes;
    std::u16string missing;
    for (const Language& l : languages)
        for (const char16_t* c = l.letters; l.id < (int32_t)ena.size() && ena[l.id] && *c; ++c)
            if (missing.find(*c) == std::u16string::npos && !convert("UTF-16LE", cp.c_str(), u16bytes(std::u16string(1, *c)), bytes))
                missing += *c;
    putU16(pMissingChrs, size, missing);
    return ok();
}

RECAPI RECERR_T kRecGetNextCodePage(char16_t* pCodePageName, int32_t size)
{
    std::lock_guard<std::mutex> g(lock);
    putU16(pCodePageName, size, u"");
    if (nextCodePage >= sizeof codePages / sizeof codePages[0])
        return setErr(RECERR::CHR_NOMORE_WARN, "no more code pages");
    putU16(pCodePageName, size, toU16(codePages[nextCodePage++].name));
    return ok();
}

RECAPI RECERR_T kRecGetFirstCodePage(char16_t* pCodePageName, int32_t size)
{
    {
        std::lock_guard<std::mutex> g(lock);
        nextCodePage = 0;
    }
    return kRecGetNextCodePage(pCodePageName, size);
}

RECAPI RECERR_T kRecConvertCodePage2Unicode(int32_t sid, const uint8_t* pChar, size_t* pBuffLen, char16_t* pUniCode)
{
    std::lock_guard<std::mutex> g(lock);
    if (!pChar || !pBuffLen || !pUniCode)
        return setErr(RECERR::API_PARAMETER_ERR, "no buffer");
    std::string cp = codePageOf(sid), out;
    for (size_t n = 1; n <= std::min(*pBuffLen, (size_t)4); ++n)
        if (convert(cp.c_str(), "UTF-16LE", std::string((const char*)pChar, n), out) && out.size() == 2)
        {
            *pUniCode = (char16_t)((uint8_t)out[0] | (uint8_t)out[1] << 8);
            *pBuffLen = n;
            return ok();
        }
    *pBuffLen = 0;
    *pUniCode = 0;
    return setErr(RECERR::API_PARAMETER_ERR, "the bytes are no character of the code page");
}

RECAPI RECERR_T kRecConvertUnicode2CodePage(int32_t sid, char16_t UniCode, uint8_t* pExport, size_t* pBuffLen)
{
    std::lock_guard<std::mutex> g(lock);
    if (!pExport || !pBuffLen)
        return setErr(RECERR::API_PARAMETER_ERR, "no buffer");
    std::string out;
    if (!convert("UTF-16LE", codePageOf(sid).c_str(), u16bytes(std::u16string(1, UniCode)), out) || out.size() > *pBuffLen)
    {
        *pBuffLen = 0;
        return setErr(RECERR::API_PARAMETER_ERR, "the code page cannot hold the character");
    }
    memcpy(pExport, out.data(), out.size());
    *pBuffLen = out.size();
    return ok();
}

// ---- bar types ----

RECAPI RECERR_T kRecGetBarTypeName(int32_t Bartype, const char** pBarname)
{
    if (Bartype < 0 || Bartype >= NBAR || !pBarname)
        return setErr(RECERR::API_PARAMETER_ERR, "no such bar type");
    *pBarname = bars[Bartype].name;
    return ok();
}

RECAPI RECERR_T kRecGetBarInfo(int32_t BarType, _BAR_INFO* pBarInfo)
{
    if (BarType < 0 || BarType >= NBAR || !pBarInfo)
        return setErr(RECERR::API_PARAMETER_ERR, "no such bar type");
    pBarInfo->BarFlags = bars[BarType].flags;
    pBarInfo->BarID = BarType;
    putStr(pBarInfo->BarName, sizeof pBarInfo->BarName, bars[BarType].name);
    return ok();
}

RECAPI RECERR_T kRecCheckBarTypes(int32_t sid, const int32_t* pBarEnaIn, int32_t* pBarEnaOut, const int32_t* pBarEnaPrev)
{
    if (!pBarEnaIn)
        return setErr(RECERR::API_PARAMETER_ERR, "no bar types");
    int32_t out[NBAR];
    checkBars(pBarEnaIn, out, pBarEnaPrev);
    if (pBarEnaOut)
        std::copy(out, out + NBAR, pBarEnaOut);
    return ok();
}

RECAPI RECERR_T kRecSetBarTypes(int32_t sid, const int32_t* pBarEna)
{
    std::lock_guard<std::mutex> g(lock);
    if (!pBarEna)
        return setErr(RECERR::API_PARAMETER_ERR, "no bar types");
    std::vector<int32_t> v(NBAR);
    checkBars(pBarEna, v.data(), nullptr);
    return setFlags(sid, "Kernel.OcrMgr.BarTypes", v);
}

RECAPI RECERR_T kRecGetBarTypes(int32_t sid, int32_t* pBarEna)
{
    std::lock_guard<std::mutex> g(lock);
    return getFlags(sid, "Kernel.OcrMgr.BarTypes", NBAR, pBarEna);
}

RECAPI RECERR_T kRecGetAutoBarTypes(int32_t sid, int32_t* pBarEna)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc = getFlags(sid, "Kernel.OcrMgr.BarTypes", NBAR, pBarEna);
    for (int32_t i = 0; rc >= 0 && i < NBAR; ++i)
        pBarEna[i] = pBarEna[i] && (bars[i].flags & BARF_AUTO) ? BAR_ENA::BAR_ENABLED : BAR_ENA::BAR_DISABLED;
    return rc;
}

RECAPI RECERR_T kRecSetZoneBarTypes(void* hPage, int32_t nZone, const int32_t* pBarEna, BOOL32 BarBinary)
{
    std::lock_guard<std::mutex> g(lock);
    if (!isPage(hPage) || !pBarEna)
        return setErr(RECERR::API_PARAMETER_ERR, "bad page or array");
    std::vector<Zone>& zones = ((Page*)hPage)->zones;
    if (nZone < 0 || nZone >= (int32_t)zones.size())
        return setErr(RECERR::API_INDEX_ERR, "no such zone");
    zones[nZone].barEna.assign(pBarEna, pBarEna + NBAR);
    zones[nZone].barBinary = BarBinary ? 1 : 0;
    return ok();
}

RECAPI RECERR_T kRecGetZoneBarTypes(int32_t sid, void* hPage, int32_t nZone, int32_t* pBarEna, BOOL32* BarBinary, BOOL32* bZonelevel)
{
    std::lock_guard<std::mutex> g(lock);
    return zoneBars(sid, hPage, nZone, false, pBarEna, BarBinary, bZonelevel);
}

RECAPI RECERR_T kRecGetOCRZoneBarTypes(int32_t sid, void* hPage, int32_t nZone, int32_t* pBarEna, BOOL32* BarBinary, BOOL32* bZonelevel)
{
    std::lock_guard<std::mutex> g(lock);
    return zoneBars(sid, hPage, nZone, true, pBarEna, BarBinary, bZonelevel);
}

// ---- handwriting ----

RECAPI RECERR_T kRecSetHnrParams(int32_t sid, const HNR_BOXDATA* pCharbox, BOOL32 bSpaceincl)
{
    std::lock_guard<std::mutex> g(lock);
    if (!pCharbox || pCharbox->box_height < 0 || pCharbox->box_width < 0 || pCharbox->box_space < 0)
        return setErr(RECERR::API_PARAMETER_ERR, "bad character box");
    if (!stsSetInt(sid, "Kernel.Ocr.HNR.box_height", pCharbox->box_height)
        || !stsSetInt(sid, "Kernel.Ocr.HNR.box_width", pCharbox->box_width)
        || !stsSetInt(sid, "Kernel.Ocr.HNR.box_space", pCharbox->box_space)
        || !stsSetInt(sid, "Kernel.Ocr.HNR.Spaces", bSpaceincl ? 1 : 0))
        return setErr(RECERR::API_PARAMETER_ERR, "bad session");
    return ok();
}

RECAPI RECERR_T kRecLocateHandwriting(int32_t sid, void* hPage, int32_t mode, const RECT* UserRect)
{
    std::lock_guard<std::mutex> g(lock);
    RECT r;
    if (!isPage(hPage) || !UserRect || !clipRect(((Page*)hPage)->img[IMAGEINDEX::II_CURRENT], UserRect, r))
        return setErr(RECERR::API_PARAMETER_ERR, "bad page or rectangle");
    Page* p = (Page*)hPage;
    int32_t cx = (r.left + r.right) / 2, cy = (r.top + r.bottom) / 2;
    for (Zone& z : p->zones)
        for (const RECT& zr : z.rects)
            if (cx >= zr.left && cx < zr.right && cy >= zr.top && cy < zr.bottom)
            {
                z.z.fm = FILLINGMETHOD::FM_HANDPRINT;
                return ok();
            }
    Zone z;
    z.z.rectBBox = r;
    z.z.fm = FILLINGMETHOD::FM_HANDPRINT;
    z.rects.push_back(r);
    p->zones.push_back(z);
    return ok();
}

RECAPI RECERR_T kRecCreateHandwritingPage(int32_t sid, void* hPage, void** phPage, int32_t mode, const RECT* UserRect)
{
    std::lock_guard<std::mutex> g(lock);
    if (phPage)
        *phPage = nullptr;
    RECT r;
    if (!isPage(hPage) || !phPage || !UserRect || !clipRect(((Page*)hPage)->img[IMAGEINDEX::II_CURRENT], UserRect, r))
        return setErr(RECERR::API_PARAMETER_ERR, "bad page or rectangle");
    Page* src = (Page*)hPage;
    Page* p = newPage();
    for (int k = 0; k < 3; ++k)
        if (src->img[k].w >= r.right && src->img[k].h >= r.bottom)
            p->img[k] = cropImg(src->img[k], r);
    *phPage = p;
    return ok();
}
