// classify.cpp - stand-in of the recognition engine, not the engine.
// Document classification. A project is a plain UTF-8 text file, one document class a line in
// the order the classes were created ('#' starts a comment line):
//     class name: marker words
// The rule is the one kRecClassifyText's comment gives: the classes are inspected from the last
// created to the first, and the first whose marker words all occur in the text is the best
// class (confident; its confidence is 100). Every class gets a CLASSIFY_INFO whose confidence
// is the share, in percent, of its marker words found in the text; a class without marker words
// has all of them found (100), so it takes any text that reaches it. Words are runs of ASCII
// letters and digits and of non-ASCII characters, which all count as letters ("invoice—total"
// is one word), compared case aside (ASCII). A page's text is its letters (pageText); a page of a
// document file is read as batch processing reads it: an image file page (readImageFile) with
// the letters the file holds (stubs/image.cpp), recognised, its text taken the same way.
#include "recapi.h"

#include <memory>
#include <set>

namespace
{
    std::mutex lock;

    struct DCClass
    {
        std::u16string name;
        std::vector<std::string> words;
    };
    struct DCProject
    {
        std::vector<std::unique_ptr<DCClass>> classes;
    };
    std::set<DCProject*> projects;

    std::vector<std::string> words(const std::string& text)
    {
        std::vector<std::string> r;
        std::string w;
        for (char c : text + " ")
            if (isalnum((unsigned char)c) || (unsigned char)c >= 0x80)
                w += (char)tolower((unsigned char)c);
            else if (!w.empty())
                r.push_back(w), w.clear();
        return r;
    }

    bool isClass(void* h)
    {
        for (DCProject* p : projects)
            for (const auto& c : p->classes)
                if (c.get() == h)
                    return true;
        return false;
    }

    RECERR_T classify(void* hProject, const std::string& text, void** best, uint32_t* confidence,
                      CLASSIFY_INFO** infos, int32_t* nInfos, BOOL32* confident)
    {
        if (best)
            *best = nullptr;
        if (confidence)
            *confidence = 0;
        if (infos)
            *infos = nullptr;
        if (nInfos)
            *nInfos = 0;
        if (confident)
            *confident = 0;
        if (!projects.count((DCProject*)hProject))
            return setErr(RECERR::API_PARAMETER_ERR, "no such project");
        const DCProject* p = (DCProject*)hProject;
        std::vector<std::string> found = words(text);
        std::set<std::string> inText(found.begin(), found.end());
        CLASSIFY_INFO* out = p->classes.empty() ? nullptr
            : (CLASSIFY_INFO*)recAlloc(p->classes.size() * sizeof(CLASSIFY_INFO));
        void* bestClass = nullptr;
        for (size_t i = p->classes.size(); i-- > 0;)
        {
            const DCClass& c = *p->classes[i];
            size_t n = 0;
            for (const std::string& w : c.words)
                n += inText.count(w);
            out[i].hClass = p->classes[i].get();
            out[i].confidence = c.words.empty() ? 100 : (uint32_t)(n * 100 / c.words.size());
            if (!bestClass && n == c.words.size())
                bestClass = out[i].hClass;
        }
        if (best)
            *best = bestClass;
        if (confidence)
            *confidence = bestClass ? 100 : 0;
        if (confident)
            *confident = bestClass ? 1 : 0;
        if (nInfos && infos)
            *nInfos = (int32_t)p->classes.size(), *infos = out;
        else
            free(out);
        return ok();
    }
}

RECAPI RECERR_T kRecOpenDCProject(const char* pFileName, void** phDCProject)
{
    std::lock_guard<std::mutex> g(lock);
    if (!phDCProject)
        return setErr(RECERR::API_PARAMETER_ERR, "no project handle");
    *phDCProject = nullptr;
    std::vector<uint8_t> data;
    if (!pFileName || !fileRead(pFileName, data))
        return setErr(RECERR::IMF_FILE_ERR, "cannot read the project file");
    std::unique_ptr<DCProject> p(new DCProject());
    std::string text(data.begin(), data.end());
    size_t pos = 0;
    while (pos < text.size())
    {
        size_t end = text.find('\n', pos);
        std::string line = text.substr(pos, end == std::string::npos ? std::string::npos : end - pos);
        pos = end == std::string::npos ? text.size() : end + 1;
        if (line.find_first_not_of(" \t\r") == std::string::npos || line[0] == '#')
            continue;
        size_t colon = line.find(':');
        if (colon == std::string::npos || colon == 0)
            return setErr(RECERR::IMF_FORMAT_ERR, "a class line is 'name: words'");
        std::unique_ptr<DCClass> c(new DCClass());
        c->name = toU16(line.substr(0, line.find_last_not_of(" \t", colon - 1) + 1));
        c->words = words(line.substr(colon + 1));
        p->classes.push_back(std::move(c));
    }
    projects.insert(p.get());
    *phDCProject = p.release();
    return ok();
}

RECAPI RECERR_T kRecCloseDCProject(void* hDCProject)
{
    std::lock_guard<std::mutex> g(lock);
    if (!projects.erase((DCProject*)hDCProject))
        return setErr(RECERR::API_PARAMETER_ERR, "no such project");
    delete (DCProject*)hDCProject;
    return ok();
}

RECAPI RECERR_T kRecClassifyText(int32_t sid, void* hDCProject, const char* pText, void** phDCBestClass, uint32_t* confidence,
                                 CLASSIFY_INFO** ppClassifyInfo, int32_t* pnClassifyInfo, BOOL32* isConfident)
{
    std::lock_guard<std::mutex> g(lock);
    return classify(hDCProject, pText ? pText : "", phDCBestClass, confidence, ppClassifyInfo, pnClassifyInfo, isConfident);
}

RECAPI RECERR_T kRecClassifyPage(int32_t sid, void* hDCProject, void* hPage, void** bestClass, uint32_t* confidence,
                                 CLASSIFY_INFO** ppClassifyInfo, int32_t* pnClassifyInfo, BOOL32* isClassified)
{
    std::lock_guard<std::mutex> g(lock);
    if (!isPage(hPage))
        return setErr(RECERR::API_PARAMETER_ERR, "no such page");
    return classify(hDCProject, toU8(pageText((Page*)hPage)), bestClass, confidence, ppClassifyInfo, pnClassifyInfo, isClassified);
}

RECAPI RECERR_T kRecClassifyDocument(int32_t sid, void* hDCProject, const char* pFileName, int32_t nPage, void** phDCBestClass,
                                     uint32_t* confidence, CLASSIFY_INFO** ppClassifyInfo, int32_t* pnClassifyInfo, BOOL32* isConfident)
{
    std::lock_guard<std::mutex> g(lock);
    std::vector<Img> pages;
    RECERR_T rc = pFileName ? readImageFile(pFileName, pages) : setErr(RECERR::API_PARAMETER_ERR, "no file name");
    if (rc < 0)
        return rc;
    if (nPage < 0 || nPage >= (int32_t)pages.size())
        return setErr(RECERR::API_INDEX_ERR, "no such page in the file");
    Page* page = newPage();
    page->img[IMAGEINDEX::II_ORIGINAL] = page->img[IMAGEINDEX::II_CURRENT] = pages[nPage];
    page->letters = pages[nPage].letters;
    rc = recognizePage(sid, page);
    std::string text = toU8(pageText(page));
    deletePage(page);
    if (rc < 0)
        return rc;
    return classify(hDCProject, text, phDCBestClass, confidence, ppClassifyInfo, pnClassifyInfo, isConfident);
}

RECAPI RECERR_T kRecGetDCClassName(void* hDCClass, char16_t** ppName)
{
    std::lock_guard<std::mutex> g(lock);
    if (ppName)
        *ppName = nullptr;
    if (!isClass(hDCClass) || !ppName)
        return setErr(RECERR::API_PARAMETER_ERR, "no such class");
    *ppName = recDupU16(((DCClass*)hDCClass)->name);
    return ok();
}
