// engine.cpp - stand-in of the recognition engine's start, stop and information calls, not the
// engine. The plain rules it applies:
// - kRecInit starts the engine (the first start builds the settings tree); kRecQuit stops it and
//   resets collection 0 to its defaults. Starting a started engine is no error. Both forget every
//   progress monitor and every live page's check-word callbacks.
// - No licence: the serial number is empty.
// - The version is the stand-in's own (major * 100 + minor); every module of the stand-in reports
//   it as "major.minor".
// - The UI language is the Global.UILanguage setting of collection 0; the training file name is
//   the Kernel.OcrMgr.Training.FileName setting of the collection asked for.
// - A return code is an error when negative, a warning when positive, else OK; its symbol is the
//   RECERR member's name (a hex form for a code with no member), its UI text a sentence for the
//   code followed by the caller's error string. Both are static to the stand-in.
#include "recapi.h"

#include <cstdio>

namespace
{
    const int32_t VERSION_MAJOR = 1, VERSION_MINOR = 0;

    struct Code
    {
        int32_t rc;
        const char* symbol;
        const char* text;
    };

    const Code codes[] = {
        {RECERR::REC_OK, "REC_OK", "The call succeeded."},
        {RECERR::CHR_NOMORE_WARN, "CHR_NOMORE_WARN", "There are no more characters."},
        {RECERR::SPL_NOMORE_WARN, "SPL_NOMORE_WARN", "There are no more spelling items."},
        {RECERR::APIP_NOMORE_WARN, "APIP_NOMORE_WARN", "There are no more items."},
        {RECERR::API_PARAMETER_ERR, "API_PARAMETER_ERR", "A parameter is not valid."},
        {RECERR::API_ERROR_ERR, "API_ERROR_ERR", "The call failed."},
        {RECERR::API_MEMORY_ERR, "API_MEMORY_ERR", "There is not enough memory."},
        {RECERR::API_INDEX_ERR, "API_INDEX_ERR", "An index is out of range."},
        {RECERR::IMG_BITSPERPIXEL_ERR, "IMG_BITSPERPIXEL_ERR", "The image has an unsupported number of bits per pixel."},
        {RECERR::IMF_FILE_ERR, "IMF_FILE_ERR", "The file cannot be opened, read or written."},
        {RECERR::IMF_FORMAT_ERR, "IMF_FORMAT_ERR", "The file is not in a known format."},
        {RECERR::STSMN_PARAMETER_ERR, "STSMN_PARAMETER_ERR", "A setting parameter is not valid."},
        {RECERR::STSMN_NOSETTING_ERR, "STSMN_NOSETTING_ERR", "The setting does not exist."},
        {RECERR::RSD_NOCARD, "RSD_NOCARD", "No scanner is connected."},
        {RECERR::RSD_NOTREADY, "RSD_NOTREADY", "The scanner is not ready."},
    };

    std::mutex lock;
    std::map<int32_t, std::string> otherSymbols;

    const Code* codeOf(int32_t rc)
    {
        for (const Code& c : codes)
            if (c.rc == rc)
                return &c;
        return nullptr;
    }

    std::string hex(int32_t rc)
    {
        char buf[16];
        snprintf(buf, sizeof buf, "0x%08X", (uint32_t)rc);
        return buf;
    }

    // Copies s into a caller's buffer of size bytes; false when it does not fit.
    bool copyOut(const std::string& s, char* buf, int32_t size)
    {
        if (!buf || size <= (int32_t)s.size())
            return false;
        memcpy(buf, s.c_str(), s.size() + 1);
        return true;
    }
}

RECAPI RECERR_T kRecInit(const char* companyName, const char* productName)
{
    stsStart();
    forgetMonitors();
    forgetCheckWords();
    return ok();
}

RECAPI RECERR_T kRecQuit()
{
    stsStop();
    forgetMonitors();
    forgetCheckWords();
    return ok();
}

RECAPI int32_t kRecGetVersion()
{
    ok();
    return VERSION_MAJOR * 100 + VERSION_MINOR;
}

RECAPI RECERR_T kRecGetSerialNumber(char* sn, int32_t size)
{
    if (!copyOut("", sn, size))
        return setErr(RECERR::API_PARAMETER_ERR, "no buffer for the serial number");
    return ok();
}

RECAPI RECERR_T kRecGetUILang(char* lang, int32_t size)
{
    if (!copyOut(stsGetString(0, "Global.UILanguage"), lang, size))
        return setErr(RECERR::API_PARAMETER_ERR, "the buffer is too small for the UI language");
    return ok();
}

RECAPI RECERR_T kRecGetTrainingFileName(int32_t sid, char* fileName, int32_t size)
{
    char16_t* value = nullptr;
    RECERR_T rc = kRecGetStringSettingW(sid, u"Kernel.OcrMgr.Training.FileName", &value);
    std::string name = toU8(value ? value : u"");
    kRecFree(value);
    if (rc < 0)
        return setErr(rc, "cannot read the training file name setting");
    if (!copyOut(name, fileName, size))
        return setErr(RECERR::API_PARAMETER_ERR, "the buffer is too small for the file name");
    return ok();
}

RECAPI RECERR_T kRecGetModulesInfo(const KRECMODULEINFO** ppModules, size_t* pnModules)
{
    static const std::string version = std::to_string(VERSION_MAJOR) + "." + std::to_string(VERSION_MINOR);
    static const KRECMODULEINFO modules[] = {
        {MODULEID::MID_API, version.c_str()}, {MODULEID::MID_IMG, version.c_str()},
        {MODULEID::MID_IMF, version.c_str()}, {MODULEID::MID_CHR, version.c_str()},
        {MODULEID::MID_SPL, version.c_str()}, {MODULEID::MID_STSMN, version.c_str()},
        {MODULEID::MID_RSD, version.c_str()}, {MODULEID::MID_APIP, version.c_str()},
        {-1, nullptr},
    };
    if (!ppModules || !pnModules)
        return setErr(RECERR::API_PARAMETER_ERR, "no place for the modules");
    *ppModules = modules;
    *pnModules = sizeof modules / sizeof modules[0] - 1;
    return ok();
}

// The two calls below describe a code and leave the thread's last error as it is.
RECAPI int32_t kRecGetErrorInfo(RECERR_T re, const char** pErrSym)
{
    if (pErrSym)
    {
        const Code* c = codeOf(re);
        std::lock_guard<std::mutex> g(lock);
        if (!c && !otherSymbols.count(re))
            otherSymbols[re] = hex(re);
        *pErrSym = c ? c->symbol : otherSymbols[re].c_str();
    }
    return re < 0 ? RETCODEINFO::RCI_ERROR : re > 0 ? RETCODEINFO::RCI_WARNING : RETCODEINFO::RCI_OK;
}

RECAPI RECERR_T kRecGetErrorUIText(RECERR_T errCode, int32_t errLong, const char* errStr, char* errUIText, int32_t* pSize)
{
    const Code* c = codeOf(errCode);
    std::string text = c ? c->text : "Error " + hex(errCode) + " of module " + std::to_string((errCode >> 8) & 0xFF) + ".";
    if (errLong)
        text += " Extended code " + std::to_string(errLong) + ".";
    if (errStr && *errStr)
        text += std::string(" ") + errStr;
    if (!pSize)
        return RECERR::API_PARAMETER_ERR;
    bool fits = copyOut(text, errUIText, *pSize);
    *pSize = (int32_t)text.size() + 1;
    return fits ? RECERR::REC_OK : RECERR::API_PARAMETER_ERR;
}
