// plus_settings.cpp - stand-in of the "plus" API's start, stop and settings calls (librecapiplus),
// not the engine. The plain rules it applies:
// - RecInitPlusW starts the kernel (kRecInit) and RecQuitPlus stops it (kRecQuit).
// - RecSaveSettingsW writes every value of a collection to a settings file and RecLoadSettingsW
//   reads one back (the kernel's settings file format); RecSetDefaultSettings resets every
//   setting of a collection.
// - The OCR thread count is the Kernel.RPP.RecThreadCount setting; a count below 0 is an error.
#include "recapi.h"

namespace
{
    RECERR_T threadCountHandle(void** h)
    {
        return kRecSettingGetHandle(nullptr, "Kernel.RPP.RecThreadCount", h, nullptr);
    }
}

RECAPI RECERR_T RecInitPlusW(const char16_t* companyName, const char16_t* productName)
{
    return kRecInit(toU8(companyName ? companyName : u"").c_str(), toU8(productName ? productName : u"").c_str());
}

RECAPI RECERR_T RecQuitPlus()
{
    return kRecQuit();
}

RECAPI RECERR_T RecSaveSettingsW(int32_t sid, const char16_t* stsFilename)
{
    if (!stsFilename)
        return setErr(RECERR::API_PARAMETER_ERR, "no file name");
    return kRecSettingSave(sid, nullptr, toU8(stsFilename).c_str(), 1, 0);
}

RECAPI RECERR_T RecLoadSettingsW(int32_t sid, const char16_t* stsFilename)
{
    if (!stsFilename)
        return setErr(RECERR::API_PARAMETER_ERR, "no file name");
    return kRecSettingLoad(sid, toU8(stsFilename).c_str());
}

RECAPI RECERR_T RecSetDefaultSettings(int32_t sid)
{
    return kRecSettingSetToDefault(sid, nullptr, 1);
}

RECAPI RECERR_T RecSetOCRThreadCount(int32_t sid, int32_t thCount)
{
    void* h;
    if (thCount < 0)
        return setErr(RECERR::API_PARAMETER_ERR, "negative thread count");
    RECERR_T rc = threadCountHandle(&h);
    return rc < 0 ? rc : kRecSettingSetInt(sid, h, thCount);
}

RECAPI RECERR_T RecGetOCRThreadCount(int32_t sid, int32_t* thCount)
{
    void* h;
    RECERR_T rc = threadCountHandle(&h);
    return rc < 0 ? rc : kRecSettingGetInt(sid, h, thCount);
}
