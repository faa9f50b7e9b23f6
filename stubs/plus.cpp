// plus.cpp - stand-in of the recognition engine's "plus" API (librecapiplus), not the engine.
// It shares the pages of librecapi.so and calls its shared functions (recapi.h) and entry points.
// The plain rules it applies:
// - A document is a file of this stand-in's own format: "RECDOC1" and a zero byte, the page
//   count, then each page (its three images, user and OCR zones, letters, their strings, its
//   form template's name and attributes, and the found-text marks of its letters). Create writes the empty document (DOCOPEN_NEW refuses an
//   existing file with IMF_FILE_ERR); insert, update, delete and move change the open document in
//   memory; RecSaveDoc writes it to the file given (or to its own file when none is given);
//   RecCloseDoc writes nothing. Insert and update store a copy of the caller's page without its
//   zones' check-word callbacks (as the file keeps none); RecGetPage hands out a new copy the
//   caller frees with kRecFreeImg. Page indices are zero-based; inserting at -1 or at the page
//   count appends.
// - Page stores are kept per open document (not in its file): RecCreatePageStore keeps a copy of
//   the page (an empty page for a null handle; no check-word callbacks either) under the store
//   id, RecGetPageStore hands out that page itself (the document owns it), and
//   RecFormatPageStore recognises it (recognizePage).
// - Page statistics: one page, its OCR zones (its user zones while not recognised), its letters,
//   and the rejected ones (as stubs/recog.cpp counts them); no time is spent.
// - Output formats: "TXT" (UTF-8 text of each page, a form feed between pages) and "HTML" (each
//   page a <div>, line ends <br>, found text kept as <mark>, <u> and <s>). The session's current
//   format is the setting APIPlus.Output.TextFormat, its level APIPlus.Output.OutputLevel (kept,
//   both formats write the same at every level), and the output settings handle is the handle of
//   the node APIPlus.Output. Converting writes the pages' text (pageText) in the current format.
// - Find text searches the text of the document's pages (pageText) from the page and letter
//   given (-1 for the last one) for the earliest place where a word of the list matches;
//   FTF_MATCHCASE compares case, FTF_WHOLEWORD wants no letter or digit just outside the match.
//   A found text's position and length count letters (the spaces and line ends the text adds are
//   not letters); its box is that of its letters. wordEnvLen is not used. RecFindTextFirst hands
//   out the search handle (for RecFindTextClose) even when it finds nothing (APIP_NOMORE_WARN);
//   the next search starts after the found text. RecProcessText sets or clears its FindTextAction marks on the found
//   letters; RecRedactText marks them for redaction (and gives back their box);
//   RecExecuteRedaction whitens the boxes of the marked letters in every image of their page and
//   drops those letters; a dropped letter's word start passes to the next kept letter, its line
//   end to the kept letter before it.
// - RecProcessPagesEx and RecGetRPPErrorList are kRecProcessPagesEx and kRecGetRPPErrorList. A
//   workflow file is UTF-8 text of "input=<image file>" lines and one "output=<file>" line
//   ('#' starts a comment line), run as RecProcessPagesEx of those inputs into that output.
// - Form processing: each page of each input file (an image file, or a document of this format
//   whose pages carry letters) gets the best matching template (kRecFindFormTemplateW) of the
//   sample form file or template files (template libraries of stubs/zones.cpp's format); the
//   page is recognised and each zone with a form field name writes "<field>=<text>" to the output
//   file on a line of its own (the text's line ends become spaces, those at its end are dropped),
//   after a "[<input file> <page number> <template name>]" line. The PDF variant's page
//   range "first-last" (or one number, empty for all) limits the templates to those form pages.
// - SET: there is no dialog here; RecSETDialog gives back the template unchanged. A SET template
//   is "file=<output file>;format=<output format>" (format optional: the current one); executing
//   it writes the listed pages (all when no indices) in that format to that file.
#include "recapi.h"

#include <algorithm>
#include <cstdio>
#include <cwctype>
#include <set>

extern "C" {
RECERR_T kRecProcessPagesEx(int32_t sid, const char16_t* docFile, const char16_t* const* imageFiles,
    ONETOUCH_FN cb, void* context, const char16_t* tmpl);
RECERR_T kRecGetRPPErrorList(_RPPERRORS** errs);
RECERR_T kRecLoadFormTemplateLibraryW(int32_t sid, const char16_t* lib, BOOL32 loadSts, void*** tmpls, int32_t* n);
RECERR_T kRecFreeFormTemplateArray(void** tmpls, int32_t n, BOOL32 flag);
RECERR_T kRecFindFormTemplateW(int32_t sid, void* hPage, void** tmpls, int32_t n, const char16_t* formPath,
    int32_t firstPage, int32_t lastPage, void** collection, void** best, int32_t* confidence, int32_t* nMatching);
RECERR_T kRecGetOCRZoneText(int32_t sid, void* hPage, int32_t nZone, char16_t** text, int32_t* length);
}

namespace
{
    std::recursive_mutex plusLock;

    const char* const kFormat = "APIPlus.Output.TextFormat";
    const char* const kLevel = "APIPlus.Output.OutputLevel";
    const char kMagic[8] = { 'R', 'E', 'C', 'D', 'O', 'C', '1', 0 };
    constexpr int32_t MARK_REDACT = 0x100;

    struct OutputFormat { const char16_t* name; const char16_t* description; const char16_t* extension; };
    const OutputFormat formats[] = {
        { u"TXT", u"Plain text, UTF-8, a form feed between pages", u"txt" },
        { u"HTML", u"HTML, one div a page, found text marked", u"htm" },
    };
    constexpr int32_t nFormats = sizeof(formats) / sizeof(formats[0]);
    thread_local int32_t nextFormat = nFormats;

    struct DocPage
    {
        Page page;
        std::vector<int32_t> marks; // FindTextAction bits and MARK_REDACT, one per letter
    };

    struct Doc
    {
        std::string path;
        std::vector<DocPage> pages;
        std::map<int32_t, Page*> stores;
    };
    std::set<Doc*> docs;

    struct Finder
    {
        Doc* doc;
        std::vector<std::u16string> words;
        int32_t flags, page, position;
    };
    std::set<Finder*> finders;

    std::string path8(const char16_t* s) { return toU8(std::u16string(s, u16len(s))); }

    Doc* docOf(void* h) { return docs.count((Doc*)h) ? (Doc*)h : nullptr; }

    // ---- the document file ----
    struct Writer
    {
        std::vector<uint8_t> out;
        void raw(const void* p, size_t n) { out.insert(out.end(), (const uint8_t*)p, (const uint8_t*)p + n); }
        template <class T> void pod(const T& v) { raw(&v, sizeof(T)); }
        template <class T> void vec(const std::vector<T>& v) { pod((uint32_t)v.size()); raw(v.data(), v.size() * sizeof(T)); }
        void str(const std::u16string& s) { pod((uint32_t)s.size()); raw(s.data(), s.size() * sizeof(char16_t)); }
    };

    struct Reader
    {
        const std::vector<uint8_t>& in;
        size_t at = 0;
        bool bad = false;
        void raw(void* p, size_t n)
        {
            if (bad || n > in.size() - at)
            {
                bad = true;
                return;
            }
            memcpy(p, in.data() + at, n);
            at += n;
        }
        template <class T> void pod(T& v) { raw(&v, sizeof(T)); }
        uint32_t count(size_t each)
        {
            uint32_t n = 0;
            pod(n);
            if (bad || (each && n > (in.size() - at) / each))
                bad = true;
            return bad ? 0 : n;
        }
        template <class T> void vec(std::vector<T>& v) { v.resize(count(sizeof(T))); raw(v.data(), v.size() * sizeof(T)); }
        void str(std::u16string& s) { s.resize(count(sizeof(char16_t))); raw(&s[0], s.size() * sizeof(char16_t)); }
    };

    template <class IO, class Z> void zoneIO(IO& io, Z& z)
    {
        io.pod(z.z);
        io.vec(z.rects);
        io.str(z.name), io.str(z.fieldName), io.str(z.anchorText), io.str(z.anchorRegExp);
        io.vec(z.refAnchors), io.vec(z.barEna), io.vec(z.cells), io.vec(z.combCells);
        io.pod(z.barBinary), io.pod(z.fteState);
    }

    typedef std::vector<std::pair<std::u16string, std::u16string>> Attrs;

    void putAttrs(Writer& w, const Attrs& attrs)
    {
        w.pod((uint32_t)attrs.size());
        for (auto& a : attrs)
            w.str(a.first), w.str(a.second);
    }

    void getAttrs(Reader& r, Attrs& attrs)
    {
        attrs.resize(r.count(8));
        for (auto& a : attrs)
            r.str(a.first), r.str(a.second);
    }

    void putZones(Writer& w, const std::vector<Zone>& zones)
    {
        w.pod((uint32_t)zones.size());
        for (Zone z : zones)
        {
            z.z.chk_fn = nullptr;
            zoneIO(w, z);
            putAttrs(w, z.attrs);
        }
    }

    void getZones(Reader& r, std::vector<Zone>& zones)
    {
        zones.resize(r.count(sizeof(_ZONE)));
        for (Zone& z : zones)
        {
            zoneIO(r, z);
            getAttrs(r, z.attrs);
        }
    }

    template <class IO, class D> void pageIO(IO& io, D& d)
    {
        auto& p = d.page;
        for (auto& img : p.img)
        {
            io.pod(img.w), io.pod(img.h), io.pod(img.bpp), io.pod(img.dpix), io.pod(img.dpiy);
            io.vec(img.pal), io.vec(img.px);
        }
        io.vec(p.letters), io.vec(d.marks), io.vec(p.letterPalette), io.vec(p.languages);
        io.str(p.choices), io.str(p.suggestions), io.str(p.fontFaces), io.str(p.formTemplate);
        io.pod(p.recognized), io.pod(p.xform);
    }

    RECERR_T saveDoc(const Doc& doc, const std::string& path)
    {
        Writer w;
        w.raw(kMagic, sizeof(kMagic));
        w.pod((uint32_t)doc.pages.size());
        for (const DocPage& d : doc.pages)
        {
            pageIO(w, d);
            putAttrs(w, d.page.templateAttrs);
            putZones(w, d.page.zones);
            putZones(w, d.page.ocrZones);
        }
        if (!fileWrite(path, w.out))
            return setErr(RECERR::IMF_FILE_ERR, "cannot write the document file");
        return ok();
    }

    RECERR_T loadDoc(const std::string& path, std::vector<DocPage>& pages)
    {
        std::vector<uint8_t> data;
        if (!fileRead(path, data))
            return setErr(RECERR::IMF_FILE_ERR, "cannot read the document file");
        if (data.size() < sizeof(kMagic) || memcmp(data.data(), kMagic, sizeof(kMagic)))
            return setErr(RECERR::IMF_FORMAT_ERR, "not a document file");
        Reader r { data, sizeof(kMagic) };
        pages.resize(r.count(64));
        for (DocPage& d : pages)
        {
            pageIO(r, d);
            getAttrs(r, d.page.templateAttrs);
            getZones(r, d.page.zones);
            getZones(r, d.page.ocrZones);
        }
        if (r.bad)
            return setErr(RECERR::IMF_FORMAT_ERR, "damaged document file");
        return ok();
    }

    bool inRange(const Doc* doc, int32_t i) { return i >= 0 && i < (int32_t)doc->pages.size(); }

    // ---- output ----
    const OutputFormat* findFormat(const std::u16string& name)
    {
        for (const OutputFormat& f : formats)
            if (name == f.name)
                return &f;
        return nullptr;
    }

    RECERR_T copyOut(char16_t* buf, int32_t chars, const std::u16string& s)
    {
        if (!buf || chars < (int32_t)s.size() + 1)
            return setErr(RECERR::API_PARAMETER_ERR, "buffer too small");
        memcpy(buf, s.data(), s.size() * sizeof(char16_t));
        buf[s.size()] = 0;
        return ok();
    }

    // The page's text as pageText makes it, and the letter each of its characters comes from
    // (-1 for a space or line end the text adds).
    std::u16string textOf(const Page& p, std::vector<int32_t>& from)
    {
        std::u16string t = pageText(&p);
        from.assign(t.size(), -1);
        size_t k = 0;
        for (size_t i = 0; i < p.letters.size(); ++i)
        {
            while (k < t.size() && t[k] != p.letters[i].code)
                ++k;
            if (k < t.size())
                from[k++] = (int32_t)i;
        }
        return t;
    }

    std::string html(const DocPage& d)
    {
        static const char16_t* const tags[] = { u"mark", u"u", u"s" };
        std::vector<int32_t> from;
        std::u16string text = textOf(d.page, from), t;
        int32_t open = 0;
        for (size_t i = 0; i <= text.size(); ++i)
        {
            int32_t m = i < text.size() && from[i] >= 0 && from[i] < (int32_t)d.marks.size() ? d.marks[from[i]] & 7 : 0;
            for (int k = 2; k >= 0 && m != open; --k)
                t += open & (1 << k) ? u"</" + std::u16string(tags[k]) + u">" : u"";
            for (int k = 0; k < 3 && m != open; ++k)
                t += m & (1 << k) ? u"<" + std::u16string(tags[k]) + u">" : u"";
            open = m;
            char16_t c = i < text.size() ? text[i] : 0;
            t += c == u'<' ? u"&lt;" : c == u'>' ? u"&gt;" : c == u'&' ? u"&amp;" : c == u'\n' ? u"<br>\n"
                : c ? std::u16string(1, c) : u"";
        }
        return "<div class=\"page\">" + toU8(t) + "</div>\n";
    }

    RECERR_T writeOutput(int32_t sid, const Doc& doc, const std::vector<int32_t>& indices,
        const std::u16string& format, const std::string& path)
    {
        const OutputFormat* f = findFormat(format);
        if (!f)
            return setErr(RECERR::API_PARAMETER_ERR, "unknown output format");
        bool isHtml = f == &formats[1];
        std::string out = isHtml ? "<html><body>\n" : "";
        for (size_t k = 0; k < indices.size(); ++k)
        {
            const DocPage& d = doc.pages[indices[k]];
            out += isHtml ? html(d) : (k ? "\f" : "") + toU8(pageText(&d.page));
        }
        out += isHtml ? "</body></html>\n" : "";
        if (!fileWrite(path, std::vector<uint8_t>(out.begin(), out.end())))
            return setErr(RECERR::IMF_FILE_ERR, "cannot write the output file");
        return ok();
    }

    // Pages listed by indices, or all pages when there are none; false when one is out of range.
    bool listPages(const Doc* doc, const int32_t* indices, int32_t n, std::vector<int32_t>& list)
    {
        for (int32_t i = 0; i < (indices && n > 0 ? n : (int32_t)doc->pages.size()); ++i)
            list.push_back(indices && n > 0 ? indices[i] : i);
        for (int32_t i : list)
            if (!inRange(doc, i))
                return false;
        return true;
    }

    // The pages a SET template is for: those listed by indices, or all of the document's.
    RECERR_T setPages(void* hDoc, const int32_t* indices, int32_t n, const char16_t* settemplate, std::vector<int32_t>& list)
    {
        Doc* doc = docOf(hDoc);
        if (!doc || !settemplate)
            return setErr(RECERR::API_PARAMETER_ERR, "bad document handle or template");
        if (!listPages(doc, indices, n, list))
            return setErr(RECERR::API_INDEX_ERR, "page index out of range");
        return ok();
    }

    // ---- find text ----
    bool wordChar(char16_t c) { return c > 127 || iswalnum(c); }

    bool matchAt(const std::u16string& t, size_t at, const std::u16string& w, int32_t flags)
    {
        if (w.empty() || at + w.size() > t.size())
            return false;
        for (size_t k = 0; k < w.size(); ++k)
            if (flags & FindTextFlags::FTF_MATCHCASE ? t[at + k] != w[k] : towlower(t[at + k]) != towlower(w[k]))
                return false;
        size_t end = at + w.size();
        return !(flags & FindTextFlags::FTF_WHOLEWORD) || ((at == 0 || !wordChar(t[at - 1]) || !wordChar(t[at]))
            && (end == t.size() || !wordChar(t[end - 1]) || !wordChar(t[end])));
    }

    RECT boxOf(const std::vector<LETTER>& l, int32_t from, int32_t n)
    {
        RECT r { 0, 0, 0, 0 };
        for (int32_t i = from; i < from + n; ++i)
        {
            RECT b { l[i].left, l[i].top, l[i].left + l[i].width, l[i].top + l[i].height };
            r = i == from ? b : RECT { std::min(r.left, b.left), std::min(r.top, b.top),
                std::max(r.right, b.right), std::max(r.bottom, b.bottom) };
        }
        return r;
    }

    RECERR_T findNext(Finder* f, FoundText* ft)
    {
        for (; f->page < (int32_t)f->doc->pages.size(); ++f->page, f->position = 0)
        {
            const Page& p = f->doc->pages[f->page].page;
            std::vector<int32_t> from;
            std::u16string t = textOf(p, from);
            for (size_t at = 0; at < t.size(); ++at)
                for (size_t w = 0; from[at] >= f->position && w < f->words.size(); ++w)
                {
                    if (!matchAt(t, at, f->words[w], f->flags))
                        continue;
                    int32_t first = -1, n = 0;
                    for (size_t k = at; k < at + f->words[w].size(); ++k)
                        if (from[k] >= 0)
                            first = first < 0 ? from[k] : first, ++n;
                    if (!n)
                        continue;
                    if (ft)
                        *ft = FoundText { f->page, (int32_t)w, first, n, boxOf(p.letters, first, n) };
                    f->position = first + n;
                    return ok();
                }
        }
        return setErr(RECERR::APIP_NOMORE_WARN, "no more found text");
    }

    // The found text's letters, or null when ft does not lie on the finder's document.
    DocPage* foundPage(void* hFt, const FoundText* ft)
    {
        Finder* f = finders.count((Finder*)hFt) ? (Finder*)hFt : nullptr;
        if (!f || !ft || !docOf(f->doc) || !inRange(f->doc, ft->page) || ft->position < 0 || ft->length < 0)
            return nullptr;
        DocPage& d = f->doc->pages[ft->page];
        if (ft->position + ft->length > (int32_t)d.page.letters.size())
            return nullptr;
        d.marks.resize(d.page.letters.size());
        return &d;
    }

    void whiten(Img& img, const RECT& r)
    {
        auto lum = [](uint32_t c) { return (c & 0xFF) + ((c >> 8) & 0xFF) + ((c >> 16) & 0xFF); };
        int32_t white = img.pal.empty() ? (img.bpp == 1 ? 0 : 255) : 0;
        for (size_t i = 1; i < img.pal.size(); ++i)
            if (lum(img.pal[i]) > lum(img.pal[white]))
                white = (int32_t)i;
        int32_t bytes = img.bpp / 8;
        for (int32_t y = std::max(r.top, 0); y < std::min(r.bottom, img.h); ++y)
            for (int32_t x = std::max(r.left, 0); x < std::min(r.right, img.w); ++x)
            {
                uint8_t* row = img.px.data() + (size_t)y * img.stride();
                if (img.bpp == 1)
                    row[x / 8] = white ? row[x / 8] | (0x80 >> (x % 8)) : row[x / 8] & ~(0x80 >> (x % 8));
                else if (img.bpp == 8)
                    row[x] = (uint8_t)white;
                else
                    memset(row + x * bytes, 0xFF, bytes);
            }
    }

    // ---- forms ----
    // The pages of an input form file: a document of this format, else an image file.
    RECERR_T formPages(const std::string& path, std::vector<DocPage>& pages)
    {
        std::vector<uint8_t> head;
        if (fileRead(path, head) && head.size() >= sizeof(kMagic) && !memcmp(head.data(), kMagic, sizeof(kMagic)))
            return loadDoc(path, pages);
        std::vector<Img> images;
        RECERR_T rc = readImageFile(path, images);
        for (size_t i = 0; rc >= 0 && i < images.size(); ++i)
        {
            pages.emplace_back();
            pages.back().page.img[IMAGEINDEX::II_ORIGINAL] = pages.back().page.img[IMAGEINDEX::II_CURRENT] = images[i];
            pages.back().page.letters = images[i].letters;
        }
        return rc < 0 ? rc : ok();
    }

    // Matches each page of the inputs against the templates of the libraries (of form pages first
    // to last, -1 for no bound) and writes each form field's text to the output file.
    RECERR_T processForms(int32_t sid, const std::vector<const char16_t*>& libs, int32_t first, int32_t last,
        const char16_t* const* inputs, const char16_t* output)
    {
        if (!inputs || !output)
            return setErr(RECERR::API_PARAMETER_ERR, "no input or output file");
        std::vector<void*> tmpls;
        RECERR_T rc = RECERR::REC_OK;
        for (size_t i = 0; rc >= 0 && i < libs.size(); ++i)
        {
            void** arr = nullptr;
            int32_t n = 0;
            rc = libs[i] ? kRecLoadFormTemplateLibraryW(sid, libs[i], 0, &arr, &n)
                : setErr(RECERR::API_PARAMETER_ERR, "no template file");
            tmpls.insert(tmpls.end(), arr, arr + n);
            kRecFree(arr);
        }
        std::string out;
        for (size_t i = 0; rc >= 0 && inputs[i]; ++i)
        {
            std::vector<DocPage> pages;
            rc = formPages(path8(inputs[i]), pages);
            for (size_t k = 0; rc >= 0 && k < pages.size(); ++k)
            {
                Page* p = newPage();
                *p = pages[k].page;
                void *coll, *best;
                rc = kRecFindFormTemplateW(sid, p, tmpls.data(), (int32_t)tmpls.size(), nullptr, first, last,
                    &coll, &best, nullptr, nullptr);
                rc = rc < 0 ? rc : recognizePage(sid, p);
                out += "[" + path8(inputs[i]) + " " + std::to_string(k + 1) + " " + toU8(p->formTemplate) + "]\n";
                for (int32_t z = 0; rc >= 0 && z < (int32_t)p->ocrZones.size(); ++z)
                {
                    char16_t* text = nullptr;
                    int32_t len = 0;
                    rc = kRecGetOCRZoneText(sid, p, z, &text, &len);
                    std::u16string value(text, len);
                    while (!value.empty() && value.back() == u'\n')
                        value.pop_back();
                    std::replace(value.begin(), value.end(), u'\n', u' ');
                    if (rc >= 0 && !p->ocrZones[z].fieldName.empty())
                        out += toU8(p->ocrZones[z].fieldName) + "=" + toU8(value) + "\n";
                    kRecFree(text);
                }
                deletePage(p);
            }
        }
        kRecFreeFormTemplateArray(tmpls.data(), (int32_t)tmpls.size(), 0);
        if (rc < 0)
            return setErr(rc, "a template or input file cannot be used");
        if (!fileWrite(path8(output), std::vector<uint8_t>(out.begin(), out.end())))
            return setErr(RECERR::IMF_FILE_ERR, "cannot write the output file");
        return ok();
    }
}

// ---- documents and pages ----

RECAPI RECERR_T RecCreateDocW(int32_t sid, const char16_t* docFile, void** hDoc, int32_t mode)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    if (!docFile || !hDoc || (mode != DOCOPENMODE::DOCOPEN_REPLACE && mode != DOCOPENMODE::DOCOPEN_NEW))
        return setErr(RECERR::API_PARAMETER_ERR, "bad document name, handle or mode");
    std::vector<uint8_t> old;
    if (mode == DOCOPENMODE::DOCOPEN_NEW && fileRead(path8(docFile), old))
        return setErr(RECERR::IMF_FILE_ERR, "the document file exists");
    Doc* doc = new Doc { path8(docFile) };
    RECERR_T rc = saveDoc(*doc, doc->path);
    if (rc != RECERR::REC_OK)
    {
        delete doc;
        return rc;
    }
    docs.insert(doc);
    *hDoc = doc;
    return ok();
}

RECAPI RECERR_T RecOpenDocW(int32_t sid, const char16_t* docFile, void** hDoc)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    if (!docFile || !hDoc)
        return setErr(RECERR::API_PARAMETER_ERR, "bad document name or handle");
    Doc* doc = new Doc { path8(docFile) };
    RECERR_T rc = loadDoc(doc->path, doc->pages);
    if (rc != RECERR::REC_OK)
    {
        delete doc;
        return rc;
    }
    docs.insert(doc);
    *hDoc = doc;
    return ok();
}

RECAPI RECERR_T RecDeleteDocW(const char16_t* docName)
{
    if (!docName || std::remove(path8(docName).c_str()) != 0)
        return setErr(RECERR::IMF_FILE_ERR, "cannot delete the document file");
    return ok();
}

RECAPI RECERR_T RecCloseDoc(int32_t sid, void* hDoc)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc)
        return setErr(RECERR::API_PARAMETER_ERR, "bad document handle");
    for (auto& s : doc->stores)
        deletePage(s.second);
    docs.erase(doc);
    delete doc;
    return ok();
}

RECAPI RECERR_T RecSaveDocW(int32_t sid, void* hDoc, const char16_t* docFile)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc)
        return setErr(RECERR::API_PARAMETER_ERR, "bad document handle");
    return saveDoc(*doc, docFile && *docFile ? path8(docFile) : doc->path);
}

RECAPI RECERR_T RecGetPageCount(int32_t sid, void* hDoc, int32_t* nPages)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc || !nPages)
        return setErr(RECERR::API_PARAMETER_ERR, "bad document handle");
    *nPages = (int32_t)doc->pages.size();
    return ok();
}

RECAPI RECERR_T RecInsertPage(int32_t sid, void* hDoc, void* hPage, int32_t iPage)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc || !isPage(hPage))
        return setErr(RECERR::API_PARAMETER_ERR, "bad document or page handle");
    if (iPage == -1)
        iPage = (int32_t)doc->pages.size();
    if (iPage < 0 || iPage > (int32_t)doc->pages.size())
        return setErr(RECERR::API_INDEX_ERR, "page index out of range");
    doc->pages.insert(doc->pages.begin() + iPage, DocPage { *(Page*)hPage });
    forgetCheckWords(doc->pages[iPage].page);
    return ok();
}

RECAPI RECERR_T RecUpdatePage(int32_t sid, void* hDoc, int32_t iPage, void* hPage)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc || !isPage(hPage))
        return setErr(RECERR::API_PARAMETER_ERR, "bad document or page handle");
    if (!inRange(doc, iPage))
        return setErr(RECERR::API_INDEX_ERR, "page index out of range");
    doc->pages[iPage] = DocPage { *(Page*)hPage };
    forgetCheckWords(doc->pages[iPage].page);
    return ok();
}

RECAPI RECERR_T RecGetPage(int32_t sid, void* hDoc, int32_t iPage, void** hPage)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc || !hPage)
        return setErr(RECERR::API_PARAMETER_ERR, "bad document handle");
    if (!inRange(doc, iPage))
        return setErr(RECERR::API_INDEX_ERR, "page index out of range");
    Page* p = newPage();
    *p = doc->pages[iPage].page;
    *hPage = p;
    return ok();
}

RECAPI RECERR_T RecDeletePage(int32_t sid, void* hDoc, int32_t iPage)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc)
        return setErr(RECERR::API_PARAMETER_ERR, "bad document handle");
    if (!inRange(doc, iPage))
        return setErr(RECERR::API_INDEX_ERR, "page index out of range");
    doc->pages.erase(doc->pages.begin() + iPage);
    return ok();
}

RECAPI RECERR_T RecMovePage(int32_t sid, void* hDoc, int32_t iPageFrom, int32_t iPageTo)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc)
        return setErr(RECERR::API_PARAMETER_ERR, "bad document handle");
    if (!inRange(doc, iPageFrom) || !inRange(doc, iPageTo))
        return setErr(RECERR::API_INDEX_ERR, "page index out of range");
    DocPage d = std::move(doc->pages[iPageFrom]);
    doc->pages.erase(doc->pages.begin() + iPageFrom);
    doc->pages.insert(doc->pages.begin() + iPageTo, std::move(d));
    return ok();
}

RECAPI RECERR_T RecGetPageStatistics(int32_t sid, void* hDoc, int32_t iPage, STATISTIC* stat)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc || !stat)
        return setErr(RECERR::API_PARAMETER_ERR, "bad document handle");
    if (!inRange(doc, iPage))
        return setErr(RECERR::API_INDEX_ERR, "page index out of range");
    const Page& p = doc->pages[iPage].page;
    int32_t rejected = 0;
    for (const LETTER& l : p.letters)
        rejected += isRejected(sid, l);
    *stat = STATISTIC { 1, (int32_t)(p.recognized ? p.ocrZones.size() : p.zones.size()),
        (int32_t)p.letters.size(), rejected, 0 };
    return ok();
}

RECAPI RECERR_T RecCreatePageStore(int32_t sid, void* hDoc, int32_t storeId, void* hPage)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc || (hPage && !isPage(hPage)) || doc->stores.count(storeId))
        return setErr(RECERR::API_PARAMETER_ERR, "bad document or page handle, or the store exists");
    Page* p = newPage();
    if (hPage)
        *p = *(Page*)hPage;
    forgetCheckWords(*p);
    doc->stores[storeId] = p;
    return ok();
}

RECAPI RECERR_T RecDeletePageStore(int32_t sid, void* hDoc, int32_t storeId)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc || !doc->stores.count(storeId))
        return setErr(RECERR::API_PARAMETER_ERR, "bad document handle or page store");
    deletePage(doc->stores[storeId]);
    doc->stores.erase(storeId);
    return ok();
}

RECAPI RECERR_T RecGetPageStore(int32_t sid, void* hDoc, int32_t storeId, void** hPage)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc || !hPage || !doc->stores.count(storeId))
        return setErr(RECERR::API_PARAMETER_ERR, "bad document handle or page store");
    *hPage = doc->stores[storeId];
    return ok();
}

RECAPI RECERR_T RecFormatPageStore(int32_t sid, void* hPage)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    for (Doc* doc : docs)
        for (auto& s : doc->stores)
            if (s.second == hPage)
                return recognizePage(sid, s.second);
    return setErr(RECERR::API_PARAMETER_ERR, "not a page store");
}

// ---- output ----

RECAPI RECERR_T RecConvert2DocW(int32_t sid, void* hDoc, const char16_t* outputFilename)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    std::vector<int32_t> all;
    if (!doc || !outputFilename || !listPages(doc, nullptr, 0, all))
        return setErr(RECERR::API_PARAMETER_ERR, "bad document handle or file name");
    return writeOutput(sid, *doc, all, toU16(stsGetString(sid, kFormat)), path8(outputFilename));
}

RECAPI RECERR_T RecSetOutputFormatW(int32_t sid, const char16_t* formatName)
{
    if (!formatName || !findFormat(formatName))
        return setErr(RECERR::API_PARAMETER_ERR, "unknown output format");
    if (!stsSetString(sid, kFormat, path8(formatName)))
        return setErr(RECERR::API_PARAMETER_ERR, "bad settings collection");
    return ok();
}

RECAPI RECERR_T RecGetOutputFormatW(int32_t sid, char16_t* formatName, int32_t len)
{
    return copyOut(formatName, len / 2, toU16(stsGetString(sid, kFormat)));
}

RECAPI RECERR_T RecGetFirstOutputFormatW(char16_t* formatName, int32_t len)
{
    nextFormat = 1;
    return copyOut(formatName, len / 2, formats[0].name);
}

RECAPI RECERR_T RecGetNextOutputFormatW(char16_t* formatName, int32_t len)
{
    if (nextFormat >= nFormats)
        return setErr(RECERR::APIP_NOMORE_WARN, "no more output formats");
    RECERR_T rc = copyOut(formatName, len / 2, formats[nextFormat].name);
    nextFormat += rc == RECERR::REC_OK;
    return rc;
}

RECAPI RECERR_T RecGetOutputFormatInfoW(const char16_t* formatName, OUTPUTCONVERTERINFO* info)
{
    const OutputFormat* f = formatName ? findFormat(formatName) : nullptr;
    if (!f || !info)
        return setErr(RECERR::API_PARAMETER_ERR, "unknown output format");
    *info = OUTPUTCONVERTERINFO {};
    copyOut(info->description, 64, f->description);
    copyOut(info->extension, 16, f->extension);
    return ok();
}

RECAPI RECERR_T RecGetOutputSettingsHandle(int32_t sid, void** hSetting)
{
    if (!hSetting)
        return setErr(RECERR::API_PARAMETER_ERR, "bad handle pointer");
    return kRecSettingGetHandle(nullptr, "APIPlus.Output", hSetting, nullptr);
}

RECAPI RECERR_T RecSetOutputLevel(int32_t sid, int32_t outLevel)
{
    if (outLevel < OUTPUTLEVEL::OL_TEXT || outLevel > OUTPUTLEVEL::OL_PAGE || !stsSetInt(sid, kLevel, outLevel))
        return setErr(RECERR::API_PARAMETER_ERR, "bad output level or settings collection");
    return ok();
}

RECAPI RECERR_T RecGetOutputLevel(int32_t sid, int32_t* outLevel)
{
    if (!outLevel)
        return setErr(RECERR::API_PARAMETER_ERR, "bad level pointer");
    *outLevel = stsGetInt(sid, kLevel);
    return ok();
}

// ---- batch and workflow ----

RECAPI RECERR_T RecProcessPagesExW(int32_t sid, const char16_t* docFile, const char16_t** imageFiles,
    ONETOUCH_FN cb, void* context)
{
    return kRecProcessPagesEx(sid, docFile, imageFiles, cb, context, nullptr);
}

RECAPI RECERR_T RecGetRPPErrorList(_RPPERRORS** errs)
{
    return kRecGetRPPErrorList(errs);
}

RECAPI RECERR_T RecExecuteWorkflowW(int32_t sid, const char16_t* workflowFilename)
{
    std::vector<uint8_t> data;
    if (!workflowFilename || !fileRead(path8(workflowFilename), data))
        return setErr(RECERR::IMF_FILE_ERR, "cannot read the workflow file");
    std::vector<std::u16string> inputs;
    std::u16string output;
    std::string text(data.begin(), data.end()), line;
    for (size_t at = 0; at < text.size(); at += line.size() + 1)
    {
        line = text.substr(at, text.find('\n', at) - at);
        std::string l = line.substr(0, line.find_last_not_of("\r \t") + 1);
        if (l.empty() || l[0] == '#')
            continue;
        if (l.compare(0, 6, "input=") == 0)
            inputs.push_back(toU16(l.substr(6)));
        else if (l.compare(0, 7, "output=") == 0 && output.empty())
            output = toU16(l.substr(7));
        else
            return setErr(RECERR::IMF_FORMAT_ERR, "bad workflow line");
    }
    if (output.empty())
        return setErr(RECERR::IMF_FORMAT_ERR, "the workflow names no output file");
    std::vector<const char16_t*> list;
    for (auto& s : inputs)
        list.push_back(s.c_str());
    list.push_back(nullptr);
    return kRecProcessPagesEx(sid, output.c_str(), list.data(), nullptr, nullptr, nullptr);
}

// ---- find text ----

RECAPI RECERR_T RecFindTextFirst(void* hDoc, int32_t page, int32_t position, const char16_t** wordlist,
    int32_t flags, int32_t wordEnvLen, void** hFt, FoundText* ft)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (hFt)
        *hFt = nullptr;
    if (!doc || !wordlist || !hFt)
        return setErr(RECERR::API_PARAMETER_ERR, "bad document handle or word list");
    page = page == -1 ? (int32_t)doc->pages.size() - 1 : page;
    if (!inRange(doc, page))
        return setErr(RECERR::API_INDEX_ERR, "page index out of range");
    int32_t n = (int32_t)doc->pages[page].page.letters.size();
    position = position == -1 ? std::max(n - 1, 0) : position;
    if (position < 0 || position > n)
        return setErr(RECERR::API_INDEX_ERR, "position out of range");
    Finder* f = new Finder { doc, {}, flags, page, position };
    for (size_t i = 0; wordlist[i]; ++i)
        f->words.push_back(wordlist[i]);
    finders.insert(f);
    *hFt = f;
    return findNext(f, ft);
}

RECAPI RECERR_T RecFindTextNext(void* hFt, FoundText* ft)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Finder* f = finders.count((Finder*)hFt) ? (Finder*)hFt : nullptr;
    if (!f || !docOf(f->doc))
        return setErr(RECERR::API_PARAMETER_ERR, "bad find handle");
    return findNext(f, ft);
}

RECAPI RECERR_T RecProcessText(void* hFt, const FoundText* ft, int32_t action, BOOL32 set)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    DocPage* d = foundPage(hFt, ft);
    if (!d || action <= 0 || action > 7)
        return setErr(RECERR::API_PARAMETER_ERR, "bad find handle, found text or action");
    for (int32_t i = ft->position; i < ft->position + ft->length; ++i)
        d->marks[i] = set ? d->marks[i] | action : d->marks[i] & ~action;
    return ok();
}

RECAPI RECERR_T RecRedactText(void* hFt, FoundText* ft)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    DocPage* d = foundPage(hFt, ft);
    if (!d)
        return setErr(RECERR::API_PARAMETER_ERR, "bad find handle or found text");
    for (int32_t i = ft->position; i < ft->position + ft->length; ++i)
        d->marks[i] |= MARK_REDACT;
    ft->rectBBox = boxOf(d->page.letters, ft->position, ft->length);
    return ok();
}

RECAPI RECERR_T RecExecuteRedaction(void* hDoc)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    Doc* doc = docOf(hDoc);
    if (!doc)
        return setErr(RECERR::API_PARAMETER_ERR, "bad document handle");
    for (DocPage& d : doc->pages)
    {
        d.marks.resize(d.page.letters.size());
        size_t kept = 0;
        uint32_t wordStart = 0;
        for (size_t i = 0; i < d.marks.size(); ++i)
        {
            LETTER& l = d.page.letters[i];
            if (d.marks[i] & MARK_REDACT)
            {
                for (Img& img : d.page.img)
                    if (!img.px.empty())
                        whiten(img, boxOf(d.page.letters, (int32_t)i, 1));
                wordStart |= l.info & LETTERINFO::LI_WORDSTART;
                if (kept)
                    d.page.letters[kept - 1].info |= l.info & LETTERINFO::LI_LINEEND;
                continue;
            }
            l.info |= wordStart;
            wordStart = 0;
            d.page.letters[kept] = l;
            d.marks[kept++] = d.marks[i];
        }
        d.page.letters.resize(kept);
        d.marks.resize(kept);
    }
    return ok();
}

RECAPI RECERR_T RecFindTextClose(void* hFt)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    if (!finders.erase((Finder*)hFt))
        return setErr(RECERR::API_PARAMETER_ERR, "bad find handle");
    delete (Finder*)hFt;
    return ok();
}

// ---- forms ----

RECAPI RECERR_T RecProcessFormPagesPDFW(int32_t sid, const char16_t* sampleFormFile, const char16_t* pageRange,
    const char16_t* const* inputFormFiles, const char16_t* outputDTXTFile)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    std::string range = pageRange ? path8(pageRange) : "";
    int32_t first = -1, last = -1, used = 0;
    if (!range.empty() && (sscanf(range.c_str(), "%d%n-%d%n", &first, &used, &last, &used) < 1 || used != (int32_t)range.size()))
        return setErr(RECERR::API_PARAMETER_ERR, "bad page range");
    return processForms(sid, { sampleFormFile }, first, range.find('-') == std::string::npos ? first : last,
        inputFormFiles, outputDTXTFile);
}

RECAPI RECERR_T RecProcessFormPagesTemplateW(int32_t sid, const char16_t* const* inputFormTemplFiles,
    const char16_t* const* inputFormFiles, const char16_t* outputDTXTFile)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    std::vector<const char16_t*> libs;
    for (size_t i = 0; inputFormTemplFiles && inputFormTemplFiles[i]; ++i)
        libs.push_back(inputFormTemplFiles[i]);
    return processForms(sid, libs, -1, -1, inputFormFiles, outputDTXTFile);
}

// ---- SET ----

RECAPI RECERR_T RecSETDialogW(void* hWnd, int32_t sid, void* hDoc, const int32_t* indices, int32_t nCount,
    const char16_t* settemplate, char16_t* outtemplate, int32_t nBuffLength)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    std::vector<int32_t> list;
    RECERR_T rc = setPages(hDoc, indices, nCount, settemplate, list);
    return rc < 0 ? rc : copyOut(outtemplate, nBuffLength, settemplate);
}

RECAPI RECERR_T RecExecuteSETW(int32_t sid, void* hDoc, const int32_t* indices, int32_t nCount,
    const char16_t* settemplate)
{
    std::lock_guard<std::recursive_mutex> g(plusLock);
    std::vector<int32_t> list;
    RECERR_T rc = setPages(hDoc, indices, nCount, settemplate, list);
    if (rc < 0)
        return rc;
    std::u16string t = settemplate, file, format = toU16(stsGetString(sid, kFormat));
    for (size_t at = 0; at < t.size();)
    {
        size_t end = std::min(t.find(u';', at), t.size());
        std::u16string item = t.substr(at, end - at);
        if (item.compare(0, 5, u"file=") == 0)
            file = item.substr(5);
        else if (item.compare(0, 7, u"format=") == 0)
            format = item.substr(7);
        else if (!item.empty())
            return setErr(RECERR::API_PARAMETER_ERR, "bad template item");
        at = end + 1;
    }
    if (file.empty())
        return setErr(RECERR::API_PARAMETER_ERR, "the template names no file");
    return writeOutput(sid, *docOf(hDoc), list, format, toU8(file));
}
