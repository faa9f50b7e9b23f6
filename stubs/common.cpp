// common.cpp - stand-in of the recognition engine, not the engine.
// The plumbing its other parts share: the thread's last error, memory handed to the caller,
// UTF-8/UTF-16 conversion and the set of live pages, whose zones' check-word callbacks the engine's
// start and stop forget.
#include "recapi.h"

#include <set>

namespace
{
    struct LastError
    {
        RECERR_T rc = 0;
        int32_t ext = 0;
        std::string text;
    };
    thread_local LastError lastError;

    std::mutex pagesLock;
    std::set<Page*> pages;
}

RECERR_T setErr(RECERR_T rc, const char* text, int32_t ext)
{
    lastError.rc = rc;
    lastError.ext = ext;
    lastError.text = text ? text : "";
    return rc;
}

void* recAlloc(size_t n)
{
    void* p = malloc(n ? n : 1);
    memset(p, 0, n ? n : 1);
    return p;
}

char16_t* recDupU16(const std::u16string& s)
{
    char16_t* p = (char16_t*)recAlloc((s.size() + 1) * sizeof(char16_t));
    memcpy(p, s.data(), s.size() * sizeof(char16_t));
    return p;
}

char* recDupStr(const std::string& s)
{
    char* p = (char*)recAlloc(s.size() + 1);
    memcpy(p, s.data(), s.size());
    return p;
}

std::u16string toU16(const std::string& s)
{
    std::u16string r;
    for (size_t i = 0; i < s.size();)
    {
        uint32_t c = (uint8_t)s[i];
        int n = c < 0x80 ? 0 : c < 0xE0 ? 1 : c < 0xF0 ? 2 : 3;
        c = n == 0 ? c : n == 1 ? (c & 0x1F) : n == 2 ? (c & 0x0F) : (c & 0x07);
        for (int k = 1; k <= n && i + k < s.size(); ++k)
            c = (c << 6) | ((uint8_t)s[i + k] & 0x3F);
        i += n + 1;
        if (c >= 0x10000)
        {
            c -= 0x10000;
            r += (char16_t)(0xD800 + (c >> 10));
            r += (char16_t)(0xDC00 + (c & 0x3FF));
        }
        else
            r += (char16_t)c;
    }
    return r;
}

std::string toU8(const std::u16string& s)
{
    std::string r;
    for (size_t i = 0; i < s.size(); ++i)
    {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < s.size())
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80)
            r += (char)c;
        else if (c < 0x800)
            r += (char)(0xC0 | (c >> 6)), r += (char)(0x80 | (c & 0x3F));
        else if (c < 0x10000)
            r += (char)(0xE0 | (c >> 12)), r += (char)(0x80 | ((c >> 6) & 0x3F)), r += (char)(0x80 | (c & 0x3F));
        else
            r += (char)(0xF0 | (c >> 18)), r += (char)(0x80 | ((c >> 12) & 0x3F)),
            r += (char)(0x80 | ((c >> 6) & 0x3F)), r += (char)(0x80 | (c & 0x3F));
    }
    return r;
}

size_t u16len(const char16_t* s)
{
    size_t n = 0;
    while (s && s[n])
        ++n;
    return n;
}

Page* newPage()
{
    std::lock_guard<std::mutex> g(pagesLock);
    Page* p = new Page();
    pages.insert(p);
    return p;
}

bool isPage(void* h)
{
    std::lock_guard<std::mutex> g(pagesLock);
    return pages.count((Page*)h) != 0;
}

void deletePage(Page* p)
{
    std::lock_guard<std::mutex> g(pagesLock);
    if (pages.erase(p))
        delete p;
}

void forgetCheckWords(Page& page)
{
    for (Zone& z : page.zones)
        z.z.chk_fn = nullptr;
    for (Zone& z : page.ocrZones)
        z.z.chk_fn = nullptr;
}

void forgetCheckWords()
{
    std::lock_guard<std::mutex> g(pagesLock);
    for (Page* p : pages)
        forgetCheckWords(*p);
}

// Freeing leaves the thread's last error as it is: the error getters free their strings.
RECAPI RECERR_T kRecFree(void* p)
{
    free(p);
    return RECERR::REC_OK;
}

RECAPI RECERR_T kRecGetLastErrorExW(int32_t* ext, char16_t** text, char16_t** xml)
{
    if (ext)
        *ext = lastError.ext;
    if (text)
        *text = recDupU16(toU16(lastError.text));
    if (xml)
        *xml = recDupU16(toU16("<error code=\"" + std::to_string(lastError.rc) + "\">" + lastError.text + "</error>"));
    return lastError.rc;
}
