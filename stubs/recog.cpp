// recog.cpp - stand-in of the recognition engine, not the engine.
// Recognition results, the callbacks the caller hands in, batch processing and text output.
// Plain rules it applies:
// - It does not read text in pixels: a page's text is the letters kRecSetLetters gave it (raw and
//   recognized space are one list; a page read from an image file, those the file holds), in
//   order, a space before each LI_WORDSTART letter that does not start a line and a line end
//   ("\n") after each LI_LINEEND letter.
// - Recognising a page (kRecRecognize; its zone or template file name is not used) makes its OCR
//   zones: a copy of each user zone, or one zone covering the current image when there is none.
//   Each letter goes to the first zone holding its centre (LETTER.zone; -1 when none does). The
//   session's progress monitor is called with 0, then after each zone with the share of zones done
//   (100 at the end); a nonzero answer stops the recognition with API_ERROR_ERR. A word is the
//   letters of a zone from an LI_WORDSTART letter (or the zone's first letter) to the next; each
//   zone's check-word callback gets each word with the zone's chk_sect and userdata, and an answer
//   of 0 sets RE_SUSPECT_WORD (bit 7) in the err of the word's letters.
// - Statistics per session: pages, OCR zones, letters and rejected letters recognised, and the
//   milliseconds spent. A letter is rejected when its err has the RE_SUSPECT_THR bit (bit 6; the
//   error level is err & 0x3F) or its code is the Kernel.Chr.Rejected character.
// - The choice string holds each letter's own code as its one alternative, entries laid out as
//   GETALLALTERNATIVES reads them (length, characters, 0). The suggestion string holds one entry
//   per word, the word itself, given to each of its letters. A typeface cannot be told from
//   letters: the font face string holds one zero-ended entry per letter size, "<fontSize>pt", in
//   order of first use. The letter palette has one colour per ndxColor up to the highest one used:
//   the darkest pixel of the current image inside the boxes of the letters with that index, packed
//   Red+Green*256+Blue*65536 (0 when there is none).
// - Text output (kRecConvert2DTXT/Ex, kRecMakePagesSearchable) is the pages' text in UTF-8, a form
//   feed between pages. kRecMakePagesSearchable first recognises the pages not yet recognised; its
//   searchable document is that text layer alone, and fromPage (template mode) is not used.
// - Batch processing (kRecProcessPages/Ex) reads each image file in turn, recognises each of its
//   pages, calls the one-touch callback with the page's number in the document and its result (a
//   nonzero answer stops the batch with API_ERROR_ERR) and writes the text document as above; the
//   template is not used. kRecProcessPages stops at a file it cannot read and returns its error;
//   kRecProcessPagesEx records it as a soft error (rc, file index, page 0) in the list
//   kRecGetRPPErrorList gives until the next batch, and goes on (a page whose recognition fails
//   likewise, with its page index in the file).
// - With an IO-stream handler set (kRecSetIOStreamCB), a file read or write of the stand-in goes
//   through it when its "is" callback claims the name (read: open mode 0; write: mode 1, or mode 2
//   and a seek to the end to append); other names, and every name without a handler, use stdio.
#include "recapi.h"

#include <algorithm>
#include <chrono>
#include <cstdio>

namespace
{
    std::mutex ioLock;
    IOSTREAM_CB ioHandler {};
    bool ioSet = false;

    // The handler for path, when one is set and claims it.
    bool ioClaims(const std::u16string& name, IOSTREAM_CB& cb)
    {
        {
            std::lock_guard<std::mutex> g(ioLock);
            if (!ioSet)
                return false;
            cb = ioHandler;
        }
        return cb.is && cb.open && cb.is(name.c_str()) != 0;
    }

    constexpr uint32_t RE_SUSPECT_WORD = 1u << 7;
    constexpr uint32_t RE_SUSPECT_THR = 1u << 6;

    struct Monitor
    {
        PROGMON_FN fn = nullptr;
        void* context = nullptr;
    };

    std::mutex recogLock;
    std::map<int32_t, Monitor> monitors;
    std::map<int32_t, STATISTIC> statistics;
    std::vector<_RPPERRORS> rppErrors;

    const Img& workImg(const Page* p)
    {
        return p->img[IMAGEINDEX::II_CURRENT].w > 0 ? p->img[IMAGEINDEX::II_CURRENT] : p->img[IMAGEINDEX::II_ORIGINAL];
    }

    bool inRect(const RECT& r, int32_t x, int32_t y)
    {
        return x >= r.left && x < r.right && y >= r.top && y < r.bottom;
    }

    bool inZone(const Zone& z, int32_t x, int32_t y)
    {
        if (z.rects.empty())
            return inRect(z.z.rectBBox, x, y);
        for (const RECT& r : z.rects)
            if (inRect(r, x, y))
                return true;
        return false;
    }

    // A pixel packed Red+Green*256+Blue*65536 (rules of Img in recapi.h).
    uint32_t pixelRGB(const Img& im, int32_t x, int32_t y)
    {
        const uint8_t* row = im.px.data() + (size_t)y * im.stride();
        if (im.bpp == 1)
            return (row[x / 8] >> (7 - x % 8)) & 1 ? 0 : 0xFFFFFF;
        if (im.bpp == 8)
        {
            uint32_t c = row[x];
            if (im.pal.empty())
                return c | c << 8 | c << 16;
            c = c < im.pal.size() ? im.pal[c] : 0;
            return ((c >> 16) & 0xFF) | (c & 0xFF00) | (c & 0xFF) << 16;
        }
        const uint8_t* q = row + (size_t)x * (im.bpp / 8);
        return q[2] | q[1] << 8 | q[0] << 16;
    }

    uint32_t luminance(uint32_t c)
    {
        return (c & 0xFF) * 299 + ((c >> 8) & 0xFF) * 587 + ((c >> 16) & 0xFF) * 114;
    }

    std::vector<uint32_t> letterPalette(const Page* p)
    {
        const Img& im = workImg(p);
        std::vector<uint32_t> pal;
        std::vector<bool> found;
        for (const LETTER& l : p->letters)
        {
            if (l.ndxColor >= pal.size())
                pal.resize(l.ndxColor + 1, 0), found.resize(l.ndxColor + 1, false);
            if (im.bpp != 1 && im.bpp != 8 && im.bpp != 24 && im.bpp != 32)
                continue;
            for (int32_t y = std::max(l.top, 0); y < std::min(l.top + l.height, im.h); ++y)
                for (int32_t x = std::max(l.left, 0); x < std::min(l.left + l.width, im.w); ++x)
                {
                    uint32_t c = pixelRGB(im, x, y);
                    if (!found[l.ndxColor] || luminance(c) < luminance(pal[l.ndxColor]))
                        pal[l.ndxColor] = c, found[l.ndxColor] = true;
                }
        }
        return pal;
    }

    // Adds one entry as GETALLALTERNATIVES reads it: length, characters, 0.
    uint32_t addEntry(std::u16string& s, const std::u16string& entry)
    {
        uint32_t ndx = (uint32_t)s.size();
        s += (char16_t)entry.size();
        s += entry;
        s += u'\0';
        return ndx;
    }

    // The text of the letters of one zone, or of all when all is set.
    std::u16string lettersText(const Page* p, int32_t zone, bool all)
    {
        std::u16string t;
        bool lineStart = true;
        for (const LETTER& l : p->letters)
        {
            if (!all && l.zone != zone)
                continue;
            if ((l.info & LETTERINFO::LI_WORDSTART) && !lineStart)
                t += u' ';
            t += l.code;
            lineStart = false;
            if (l.info & LETTERINFO::LI_LINEEND)
                t += u'\n', lineStart = true;
        }
        return t;
    }

    // Gives each letter of zone nZone its word's suggestion and calls the zone's check-word callback.
    void checkWords(Page* p, int32_t nZone)
    {
        const _ZONE& z = p->ocrZones[nZone].z;
        std::u16string section(z.chk_sect, std::find(z.chk_sect, z.chk_sect + 16, u'\0'));
        std::vector<size_t> word;
        for (size_t i = 0; i <= p->letters.size(); ++i)
        {
            bool inZone = i < p->letters.size() && p->letters[i].zone == nZone;
            if (!word.empty() && (i == p->letters.size() || (inZone && (p->letters[i].info & LETTERINFO::LI_WORDSTART))))
            {
                std::u16string text;
                for (size_t k : word)
                    text += p->letters[k].code;
                uint32_t ndx = addEntry(p->suggestions, text);
                bool suspect = z.chk_fn && z.chk_fn(text.c_str(), section.c_str(), z.userdata) == 0;
                for (size_t k : word)
                {
                    p->letters[k].ndxSuggestions = ndx;
                    p->letters[k].cntSuggestions = 1;
                    p->letters[k].err |= suspect ? RE_SUSPECT_WORD : 0;
                }
                word.clear();
            }
            if (inZone)
                word.push_back(i);
        }
    }

    // The pages of a handle list; the list ends at its count or at a null handle.
    RECERR_T pageList(void* const* ahPage, int32_t nPages, std::vector<Page*>& pages)
    {
        if (!ahPage || nPages < 0)
            return setErr(RECERR::API_PARAMETER_ERR, "no page list");
        for (int32_t i = 0; i < nPages && ahPage[i]; ++i)
        {
            if (!isPage(ahPage[i]))
                return setErr(RECERR::API_PARAMETER_ERR, "not a page handle");
            pages.push_back((Page*)ahPage[i]);
        }
        return ok();
    }

    RECERR_T writeText(const std::string& path, const std::string& text)
    {
        if (!fileWrite(path, std::vector<uint8_t>(text.begin(), text.end())))
            return setErr(RECERR::IMF_FILE_ERR, "cannot write the output document");
        return ok();
    }

    RECERR_T writePages(const char* filename, const std::vector<Page*>& pages)
    {
        if (!filename)
            return setErr(RECERR::API_PARAMETER_ERR, "no file name");
        std::string text;
        for (size_t i = 0; i < pages.size(); ++i)
            text += (i ? "\f" : "") + toU8(pageText(pages[i]));
        return writeText(filename, text);
    }

    bool badImageIndex(int32_t ii)
    {
        return ii < IMAGEINDEX::II_ORIGINAL || ii > IMAGEINDEX::II_BW;
    }

    RECERR_T processPages(int32_t sid, const char16_t* docFile, const char16_t* const* imageFiles,
        ONETOUCH_FN callback, void* context, bool soft)
    {
        if (!docFile)
            return setErr(RECERR::API_PARAMETER_ERR, "no document file");
        std::vector<_RPPERRORS> errors;
        std::string text;
        int32_t nPage = 0;
        RECERR_T rc = RECERR::REC_OK;
        for (int32_t i = 0; rc == RECERR::REC_OK && imageFiles && imageFiles[i]; ++i)
        {
            std::vector<Img> images;
            RECERR_T rcFile = readImageFile(toU8(imageFiles[i]), images);
            if (rcFile < 0)
            {
                errors.push_back({ nullptr, rcFile, i, 0 });
                rc = soft ? rc : setErr(rcFile, "cannot read an image file");
            }
            for (size_t k = 0; rcFile >= 0 && rc == RECERR::REC_OK && k < images.size(); ++k)
            {
                Page* p = newPage();
                p->img[IMAGEINDEX::II_ORIGINAL] = p->img[IMAGEINDEX::II_CURRENT] = images[k];
                p->letters = images[k].letters;
                RECERR_T rcPage = recognizePage(sid, p);
                text += (nPage ? "\f" : "") + toU8(pageText(p));
                deletePage(p);
                if (rcPage < 0)
                {
                    errors.push_back({ nullptr, rcPage, i, (int32_t)k });
                    rc = soft ? rc : rcPage;
                }
                if (callback && callback(nPage, rcPage, context) != 0)
                    rc = setErr(RECERR::API_ERROR_ERR, "stopped by the one-touch callback");
                ++nPage;
            }
        }
        {
            std::lock_guard<std::mutex> g(recogLock);
            rppErrors = errors;
            for (size_t i = 0; i + 1 < rppErrors.size(); ++i)
                rppErrors[i].next = &rppErrors[i + 1];
        }
        return rc < 0 ? rc : writeText(toU8(docFile), text);
    }
}

bool fileRead(const std::string& path, std::vector<uint8_t>& data)
{
    data.clear();
    IOSTREAM_CB cb;
    std::u16string name = toU16(path);
    if (ioClaims(name, cb))
    {
        void* s = cb.open(name.c_str(), 0);
        if (!s)
            return false;
        uint8_t buf[65536];
        int32_t n;
        while ((n = cb.read(s, buf, sizeof buf)) > 0)
            data.insert(data.end(), buf, buf + n);
        cb.close(s);
        return n == 0;
    }
    FILE* f = fopen(path.c_str(), "rb");
    if (!f)
        return false;
    uint8_t buf[65536];
    size_t n;
    while ((n = fread(buf, 1, sizeof buf, f)) > 0)
        data.insert(data.end(), buf, buf + n);
    bool good = !ferror(f);
    fclose(f);
    return good;
}

bool fileWrite(const std::string& path, const std::vector<uint8_t>& data, bool append)
{
    IOSTREAM_CB cb;
    std::u16string name = toU16(path);
    if (ioClaims(name, cb))
    {
        void* s = cb.open(name.c_str(), append ? 2 : 1);
        if (!s)
            return false;
        bool good = !append || cb.seek(s, 0, 2) >= 0;
        for (size_t done = 0; good && done < data.size();)
        {
            int32_t n = cb.write(s, (void*)(data.data() + done), (int32_t)(data.size() - done));
            good = n > 0;
            done += good ? n : 0;
        }
        if (good && cb.commit)
            cb.commit(s);
        return cb.close(s) == 0 && good;
    }
    FILE* f = fopen(path.c_str(), append ? "ab" : "wb");
    if (!f)
        return false;
    bool good = fwrite(data.data(), 1, data.size(), f) == data.size();
    return fclose(f) == 0 && good;
}

RECAPI RECERR_T kRecSetIOStreamCB(const IOSTREAM_CB* api)
{
    std::lock_guard<std::mutex> g(ioLock);
    ioSet = api != nullptr;
    ioHandler = api ? *api : IOSTREAM_CB {};
    return ok();
}

bool isRejected(int32_t sid, const LETTER& l)
{
    return (l.err & RE_SUSPECT_THR) != 0 || l.code == (char16_t)stsGetInt(sid, "Kernel.Chr.Rejected", 0xFFFD);
}

RECERR_T recognizePage(int32_t sid, Page* page)
{
    auto start = std::chrono::steady_clock::now();
    Monitor monitor;
    {
        std::lock_guard<std::mutex> g(recogLock);
        if (monitors.count(sid))
            monitor = monitors[sid];
    }
    page->ocrZones = page->zones;
    page->languages = stsGetIntArray(sid, "Kernel.Languages");
    if (page->ocrZones.empty())
    {
        const Img& im = workImg(page);
        Zone all;
        all.z.rectBBox = { 0, 0, im.w, im.h };
        all.z.type = ZONETYPE::WT_FLOW;
        all.rects.push_back(all.z.rectBBox);
        page->ocrZones.push_back(all);
    }
    if (monitor.fn && monitor.fn(0, monitor.context) != 0)
        return setErr(RECERR::API_ERROR_ERR, "stopped by the progress monitor");

    std::map<int32_t, uint32_t> faces;
    page->choices.clear();
    page->suggestions.clear();
    page->fontFaces.clear();
    int32_t nRejected = 0;
    for (LETTER& l : page->letters)
    {
        l.zone = -1;
        for (size_t i = 0; i < page->ocrZones.size() && l.zone < 0; ++i)
            if (inZone(page->ocrZones[i], l.left + l.width / 2, l.top + l.height / 2))
                l.zone = (int32_t)i;
        l.ndxChoices = addEntry(page->choices, std::u16string(1, l.code));
        l.cntChoices = 1;
        l.ndxSuggestions = l.cntSuggestions = 0;
        if (!faces.count(l.fontSize))
        {
            faces[l.fontSize] = (uint32_t)page->fontFaces.size();
            page->fontFaces += toU16(std::to_string(l.fontSize) + "pt") + u'\0';
        }
        l.ndxFontFace = faces[l.fontSize];
        nRejected += isRejected(sid, l);
    }
    for (size_t i = 0; i < page->ocrZones.size(); ++i)
    {
        checkWords(page, (int32_t)i);
        if (monitor.fn && monitor.fn((int32_t)(100 * (i + 1) / page->ocrZones.size()), monitor.context) != 0)
            return setErr(RECERR::API_ERROR_ERR, "stopped by the progress monitor");
    }
    page->letterPalette = letterPalette(page);
    page->recognized = true;

    std::lock_guard<std::mutex> g(recogLock);
    STATISTIC& st = statistics[sid];
    st.nPages += 1;
    st.nZones += (int32_t)page->ocrZones.size();
    st.nLetters += (int32_t)page->letters.size();
    st.nRejected += nRejected;
    st.recTime += (int32_t)std::chrono::duration_cast<std::chrono::milliseconds>(std::chrono::steady_clock::now() - start).count();
    return ok();
}

std::u16string pageText(const Page* page)
{
    return lettersText(page, 0, true);
}

RECAPI RECERR_T kRecRecognize(int32_t sid, void* hPage, const char* /*pZoneOrTemplate*/)
{
    if (!isPage(hPage))
        return setErr(RECERR::API_PARAMETER_ERR, "not a page handle");
    return recognizePage(sid, (Page*)hPage);
}

RECAPI RECERR_T kRecGetLetters(void* hPage, int32_t iiImage, LETTER** ppLetter, int32_t* pnLetters)
{
    *ppLetter = nullptr;
    *pnLetters = 0;
    if (!isPage(hPage) || badImageIndex(iiImage))
        return setErr(RECERR::API_PARAMETER_ERR, "not a page handle or image index");
    const std::vector<LETTER>& letters = ((Page*)hPage)->letters;
    *ppLetter = (LETTER*)recAlloc(letters.size() * sizeof(LETTER));
    memcpy(*ppLetter, letters.data(), letters.size() * sizeof(LETTER));
    *pnLetters = (int32_t)letters.size();
    return ok();
}

RECAPI RECERR_T kRecSetLetters(int32_t towhere, void* hPage, int32_t iiImg, const LETTER* pLetter, int32_t nLetters)
{
    if (!isPage(hPage) || badImageIndex(iiImg) || nLetters < 0 || (nLetters > 0 && !pLetter)
        || (towhere != LETTERSTRENGTH::LS_RAW && towhere != LETTERSTRENGTH::LS_RECOGNIZED))
        return setErr(RECERR::API_PARAMETER_ERR, "bad page, image index, space or letters");
    Page* p = (Page*)hPage;
    p->letters.assign(pLetter, pLetter + nLetters);
    p->choices.clear();
    p->suggestions.clear();
    p->fontFaces.clear();
    p->letterPalette.clear();
    p->recognized = false;
    return ok();
}

RECAPI RECERR_T kRecGetLetterPalette(void* hPage, uint32_t** ppColours, int32_t* pnColours)
{
    *ppColours = nullptr;
    *pnColours = 0;
    if (!isPage(hPage))
        return setErr(RECERR::API_PARAMETER_ERR, "not a page handle");
    const std::vector<uint32_t>& pal = ((Page*)hPage)->letterPalette;
    *ppColours = (uint32_t*)recAlloc(pal.size() * sizeof(uint32_t));
    memcpy(*ppColours, pal.data(), pal.size() * sizeof(uint32_t));
    *pnColours = (int32_t)pal.size();
    return ok();
}

namespace
{
    // A page string handed to the caller: no block when it is empty (the wrapper then frees none).
    RECERR_T pageString(void* hPage, std::u16string Page::*str, char16_t** pp, int32_t* pn)
    {
        *pp = nullptr;
        *pn = 0;
        if (!isPage(hPage))
            return setErr(RECERR::API_PARAMETER_ERR, "not a page handle");
        const std::u16string& s = ((Page*)hPage)->*str;
        if (!s.empty())
            *pp = recDupU16(s), *pn = (int32_t)s.size();
        return ok();
    }
}

RECAPI RECERR_T kRecGetChoiceStr(void* hPage, char16_t** ppChoices, int32_t* pnChars)
{
    return pageString(hPage, &Page::choices, ppChoices, pnChars);
}

RECAPI RECERR_T kRecGetSuggestionStr(void* hPage, char16_t** ppSuggestions, int32_t* pnChars)
{
    return pageString(hPage, &Page::suggestions, ppSuggestions, pnChars);
}

RECAPI RECERR_T kRecGetFontFaceStr(void* hPage, char** ppFontFaces, int32_t* pnChars)
{
    *ppFontFaces = nullptr;
    *pnChars = 0;
    if (!isPage(hPage))
        return setErr(RECERR::API_PARAMETER_ERR, "not a page handle");
    std::string faces = toU8(((Page*)hPage)->fontFaces);
    *ppFontFaces = (char*)recAlloc(faces.size() + 1);
    memcpy(*ppFontFaces, faces.data(), faces.size());
    *pnChars = (int32_t)faces.size();
    return ok();
}

RECAPI RECERR_T kRecGetOCRZoneText(int32_t /*sid*/, void* hPage, int32_t nZone, char16_t** pBuffer, int32_t* length)
{
    *pBuffer = nullptr;
    *length = 0;
    if (!isPage(hPage))
        return setErr(RECERR::API_PARAMETER_ERR, "not a page handle");
    Page* p = (Page*)hPage;
    if (nZone < 0 || nZone >= (int32_t)p->ocrZones.size())
        return setErr(RECERR::API_INDEX_ERR, "no such OCR zone");
    std::u16string text = lettersText(p, nZone, false);
    *pBuffer = recDupU16(text);
    *length = (int32_t)text.size();
    return ok();
}

RECAPI RECERR_T kRecGetStatistics(int32_t sid, STATISTIC* pStat)
{
    if (!pStat)
        return setErr(RECERR::API_PARAMETER_ERR, "no statistic");
    std::lock_guard<std::mutex> g(recogLock);
    auto it = statistics.find(sid);
    *pStat = it == statistics.end() ? STATISTIC {} : it->second;
    return ok();
}

RECAPI RECERR_T kRecSetCBProgMon(int32_t sid, PROGMON_FN callback, void* context)
{
    std::lock_guard<std::mutex> g(recogLock);
    if (callback)
        monitors[sid] = { callback, context };
    else
        monitors.erase(sid);
    return ok();
}

void forgetMonitors()
{
    std::lock_guard<std::mutex> g(recogLock);
    monitors.clear();
}

RECAPI RECERR_T kRecConvert2DTXT(int32_t /*sid*/, void* const* ahPage, int32_t nPages, const char* pFilename)
{
    std::vector<Page*> pages;
    RECERR_T rc = pageList(ahPage, nPages, pages);
    return rc < 0 ? rc : writePages(pFilename, pages);
}

RECAPI RECERR_T kRecConvert2DTXTEx(int32_t /*sid*/, void* const* ahPage, int32_t nPages, int32_t iiImg, const char* pFilename)
{
    if (badImageIndex(iiImg))
        return setErr(RECERR::API_PARAMETER_ERR, "bad image index");
    std::vector<Page*> pages;
    RECERR_T rc = pageList(ahPage, nPages, pages);
    return rc < 0 ? rc : writePages(pFilename, pages);
}

RECAPI RECERR_T kRecMakePagesSearchable(int32_t sid, const char* pFilename, int32_t /*fromPage*/, void* const* ahPage,
    int32_t nPages, int32_t iiImg)
{
    if (badImageIndex(iiImg))
        return setErr(RECERR::API_PARAMETER_ERR, "bad image index");
    std::vector<Page*> pages;
    RECERR_T rc = pageList(ahPage, nPages, pages);
    for (size_t i = 0; rc >= 0 && i < pages.size(); ++i)
        rc = pages[i]->recognized ? rc : recognizePage(sid, pages[i]);
    return rc < 0 ? rc : writePages(pFilename, pages);
}

RECAPI RECERR_T kRecProcessPages(int32_t sid, const char16_t* pDocFile, const char16_t* const* pImageFiles,
    ONETOUCH_FN callback, void* context, const char16_t* /*pTemplate*/)
{
    return processPages(sid, pDocFile, pImageFiles, callback, context, false);
}

RECAPI RECERR_T kRecProcessPagesEx(int32_t sid, const char16_t* pDocFile, const char16_t* const* pImageFiles,
    ONETOUCH_FN callback, void* context, const char16_t* /*pTemplate*/)
{
    return processPages(sid, pDocFile, pImageFiles, callback, context, true);
}

RECAPI RECERR_T kRecGetRPPErrorList(_RPPERRORS** rppErrs)
{
    if (!rppErrs)
        return setErr(RECERR::API_PARAMETER_ERR, "no list pointer");
    std::lock_guard<std::mutex> g(recogLock);
    *rppErrs = rppErrors.empty() ? nullptr : rppErrors.data();
    return ok();
}
