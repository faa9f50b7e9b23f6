// scanner.cpp - stand-in of the recognition engine's scanner calls, not the engine.
// A scanner is a device these machines lack, so the stand-in offers one plain scanner of its own
// and applies these rules:
// - One scanner is installed, with the name, manufacturer, model and version of the table below;
//   kRecGetAllScanners lists it at any time. The scanner wizard (either form; no window is shown)
//   sets it up: kRecGetScanners lists the scanners set up, and the one set up is the selection of
//   every session that selected none. The wizard by name fails (API_PARAMETER_ERR) for a name the
//   stand-in does not have.
// - kRecSetScannerSelected keeps the name per session (sid); a name the stand-in does not have
//   sets the failure flag and returns API_PARAMETER_ERR. kRecGetScannerSelected gives the
//   session's selection ("" with none); the string stays the engine's.
// - Before kRecScanInit the interface check answers RSD_NOCARD and the ready check RSD_NOTREADY;
//   after it the interface is there and the scanner is ready when the session has a selection.
//   The device calls (kRecGetScanner, manufacturer/model/version, kRecSetScanParamsBySettings,
//   kRecScanPages) answer the same two codes.
// - Capabilities come from the table: the RSD* values are bit sets (a capability is their OR);
//   a setting takes one bit of its capability (start mode and dropout, whose capability is none,
//   take only 0) and a resolution one of the listed dpi; anything else is API_PARAMETER_ERR.
// - Every scan setting is kept per session, with the defaults of kRecSetScanDefaults: flatbed,
//   simplex, portrait, 300 dpi, 1 bit per sample, A4 paper scanned whole, the default brightness
//   and contrast, errors not ignored, parameters from the settings.
// - Sizes are in thousandths of an inch. A paper size fits a source when it is no larger than the
//   source's area, in portrait as given and in landscape turned; a set paper size must fit the set
//   source and makes the scan area the whole paper; a scan area must lie in the paper. Changing
//   the source cuts the paper to the new source's area.
// - Brightness and contrast are one value each (0 to the maximum); the percentage is that value
//   over the maximum, rounded.
// - kRecScanPages writes blank white pages of the scan area at the set resolution and bits per
//   sample (turned a quarter in landscape) to the image file, one page per sheet: the flatbed holds
//   one sheet, the feeder the table's sheets, and duplex scans both sides of each feeder sheet. The
//   one-touch callback is called after each page with its result; a nonzero answer stops the scan.
//   A page that fails ends the scan unless the session ignores errors.
#include "recapi.h"

namespace
{
    // The one scanner and its capabilities.
    const char* const scannerName = "Blank Page Scanner";
    const char* const scannerManufacturer = "Stand-in Devices";
    const char* const scannerModel = "BP-1";
    const char* const scannerVersion = "1.0";
    const int32_t capaSource = RSDPS::PS_FLATBED | RSDPS::PS_ADF;
    const int32_t capaDuplex = RSDDX::DX_SIMPLEX | RSDDX::DX_DUPLEX;
    const int32_t capaOrientation = RSDOR::OR_PORTRAIT | RSDOR::OR_LANDSCAPE;
    const int32_t capaBps = RSDII::BPS_1 | RSDII::BPS_8 | RSDII::BPS_24;
    const int32_t capaStartMode = 0, capaDropout = 0, capaAdjust = 0;
    const BOOL32 capaAutoBrightness = 0;
    const uint32_t brightnessMax = 255, brightnessDef = 128, contrastMax = 255, contrastDef = 128;
    const SIZE flatbedSize = { 8500, 11693 }, adfSize = { 8500, 14000 }, transparencySize = { 0, 0 };
    const int32_t adfSheets = 3;
    const struct { int32_t bit; uint32_t dpi; } resolutions[] = {
        { RSDRS::RS_100, 100 }, { RSDRS::RS_150, 150 }, { RSDRS::RS_200, 200 },
        { RSDRS::RS_300, 300 }, { RSDRS::RS_400, 400 }, { RSDRS::RS_600, 600 } };
    const struct { int32_t pp; SIZE size; } papers[] = {
        { RSDPP::PP_A4, { 8268, 11693 } }, { RSDPP::PP_A5, { 5827, 8268 } },
        { RSDPP::PP_A3, { 11693, 16535 } }, { RSDPP::PP_LETTER, { 8500, 11000 } },
        { RSDPP::PP_LEGAL, { 8500, 14000 } } };

    struct Session
    {
        std::u16string selected;
        int32_t source = RSDPS::PS_FLATBED, duplex = RSDDX::DX_SIMPLEX;
        int32_t orientation = RSDOR::OR_PORTRAIT, bps = RSDII::BPS_1;
        int32_t startMode = 0, dropout = 0;
        uint32_t resolution = 300, brightness = brightnessDef, contrast = contrastDef;
        SIZE paper = papers[0].size;
        RECT area = { 0, 0, papers[0].size.cx, papers[0].size.cy };
        BOOL32 ignoreErrors = 0, paramSource = 1;
    };

    std::mutex lock;
    bool scanInit = false;
    std::u16string setUp;
    std::map<int32_t, Session> sessions;
    const char16_t noName[1] = { 0 };

    Session& session(int32_t sid)
    {
        return sessions[sid];
    }

    // The session's scanner: its selection, else the one the wizard set up.
    const std::u16string& scannerOf(int32_t sid)
    {
        Session& s = session(sid);
        return s.selected.empty() ? setUp : s.selected;
    }

    // RSD_NOCARD before kRecScanInit, RSD_NOTREADY without a scanner for the session.
    RECERR_T deviceState(int32_t sid)
    {
        if (!scanInit)
            return setErr(RECERR::RSD_NOCARD, "the scanner interface is not started");
        if (scannerOf(sid).empty())
            return setErr(RECERR::RSD_NOTREADY, "no scanner selected");
        return ok();
    }

    bool oneBitOf(int32_t value, int32_t capa)
    {
        return value != 0 && (value & (value - 1)) == 0 && (value & ~capa) == 0;
    }

    SIZE sourceSize(int32_t source)
    {
        return source == RSDPS::PS_ADF ? adfSize : flatbedSize;
    }

    bool fits(SIZE paper, SIZE area)
    {
        return paper.cx > 0 && paper.cy > 0 && paper.cx <= area.cx && paper.cy <= area.cy;
    }

    const SIZE* standardSize(int32_t pp)
    {
        for (auto& p : papers)
            if (p.pp == pp)
                return &p.size;
        return nullptr;
    }

    // The orientations (RSDPO bits) a standard paper fits the source in.
    int32_t paperOrientations(int32_t pp, int32_t source)
    {
        const SIZE* size = standardSize(pp);
        if (!size)
            return 0;
        SIZE max = sourceSize(source);
        return (fits(*size, max) ? RSDPO::PO_PORTRAIT : 0) |
            (fits(SIZE { size->cy, size->cx }, max) ? RSDPO::PO_LANDSCAPE : 0);
    }

    // Packed UTF-16 names, each with its terminator, for kRecDeleteScannerNames to release.
    RECERR_T nameList(const std::vector<std::u16string>& names, int32_t* count, char16_t** list)
    {
        if (!count || !list)
            return setErr(RECERR::API_PARAMETER_ERR, "no output");
        std::u16string packed;
        for (auto& n : names)
            packed += n + u'\0';
        *count = (int32_t)names.size();
        *list = names.empty() ? nullptr : (char16_t*)recAlloc(packed.size() * sizeof(char16_t));
        if (*list)
            memcpy(*list, packed.data(), packed.size() * sizeof(char16_t));
        return ok();
    }

    RECERR_T copyName(int32_t sid, const char* text, char* buf, int32_t size)
    {
        std::lock_guard<std::mutex> g(lock);
        if (!buf || size <= 0)
            return setErr(RECERR::API_PARAMETER_ERR, "no buffer");
        RECERR_T rc = deviceState(sid);
        if (rc != RECERR::REC_OK)
            return rc;
        if ((int32_t)strlen(text) >= size)
            return setErr(RECERR::API_PARAMETER_ERR, "buffer too small");
        strcpy(buf, text);
        return ok();
    }

    // Reads one session value under the lock.
    template <typename T, typename F> RECERR_T getValue(int32_t sid, T* out, F read)
    {
        std::lock_guard<std::mutex> g(lock);
        if (!out)
            return setErr(RECERR::API_PARAMETER_ERR, "no output");
        *out = (T)read(session(sid));
        return ok();
    }

    // Sets one bit-set value of the session when it is one bit of its capability.
    RECERR_T setBit(int32_t sid, int32_t Session::*field, int32_t value, int32_t capa)
    {
        std::lock_guard<std::mutex> g(lock);
        if (!(value == 0 ? capa == 0 : oneBitOf(value, capa)))
            return setErr(RECERR::API_PARAMETER_ERR, "not a capability of the scanner");
        session(sid).*field = value;
        return ok();
    }

    RECERR_T setLevel(int32_t sid, uint32_t Session::*field, uint32_t value, uint32_t max)
    {
        std::lock_guard<std::mutex> g(lock);
        if (value > max)
            return setErr(RECERR::API_PARAMETER_ERR, "value out of range");
        session(sid).*field = value;
        return ok();
    }

    uint32_t percentOf(uint32_t value, uint32_t max)
    {
        return (value * 100 + max / 2) / max;
    }

    uint32_t valueOf(uint32_t percent, uint32_t max)
    {
        return percent > 100 ? max + 1 : (percent * max + 50) / 100;
    }
}

// ---- scanners and selection ----

RECAPI RECERR_T kRecGetAllScanners(int32_t* count, char16_t** list)
{
    return nameList({ toU16(scannerName) }, count, list);
}

RECAPI RECERR_T kRecGetScanners(int32_t sid, int32_t* count, char16_t** list)
{
    std::lock_guard<std::mutex> g(lock);
    std::vector<std::u16string> names;
    if (!setUp.empty())
        names.push_back(setUp);
    return nameList(names, count, list);
}

RECAPI RECERR_T kRecDeleteScannerNames(char16_t* list)
{
    free(list);
    return ok();
}

RECAPI RECERR_T kRecScanInit(void* hWnd, const char* scanIni, int32_t iniLoc, const char* custId)
{
    std::lock_guard<std::mutex> g(lock);
    scanInit = true;
    return ok();
}

RECAPI RECERR_T kRecScannerWizardByName(void* hWnd, const char* scanner, const char* product, BOOL32 silent)
{
    std::lock_guard<std::mutex> g(lock);
    if (!scanner || strcmp(scanner, scannerName) != 0)
        return setErr(RECERR::API_PARAMETER_ERR, "no such scanner");
    setUp = toU16(scanner);
    return ok();
}

RECAPI RECERR_T kRecScannerWizard(void* hWnd, const char* product)
{
    return kRecScannerWizardByName(hWnd, scannerName, product, 1);
}

RECAPI RECERR_T kRecSetScannerSelected(int32_t sid, const char* scanner, BOOL32* failed)
{
    std::lock_guard<std::mutex> g(lock);
    bool known = scanner && strcmp(scanner, scannerName) == 0;
    if (failed)
        *failed = known ? 0 : 1;
    if (!known)
        return setErr(RECERR::API_PARAMETER_ERR, "no such scanner");
    session(sid).selected = toU16(scanner);
    return ok();
}

RECAPI RECERR_T kRecGetScannerSelected(int32_t sid, const char16_t** scanner)
{
    return getValue(sid, scanner, [sid](Session&) { return scannerOf(sid).empty() ? noName : scannerOf(sid).c_str(); });
}

RECAPI RECERR_T kRecGetScanner(int32_t sid, const char16_t** scanner)
{
    std::lock_guard<std::mutex> g(lock);
    if (!scanner)
        return setErr(RECERR::API_PARAMETER_ERR, "no output");
    *scanner = noName;
    RECERR_T rc = deviceState(sid);
    if (rc == RECERR::REC_OK)
        *scanner = scannerOf(sid).c_str();
    return rc;
}

RECAPI RECERR_T kRecGetScannerManufacturer(int32_t sid, char* buf, int32_t size)
{
    return copyName(sid, scannerManufacturer, buf, size);
}

RECAPI RECERR_T kRecGetScannerModel(int32_t sid, char* buf, int32_t size)
{
    return copyName(sid, scannerModel, buf, size);
}

RECAPI RECERR_T kRecGetScannerVersion(int32_t sid, char* buf, int32_t size)
{
    return copyName(sid, scannerVersion, buf, size);
}

RECAPI RECERR_T kRecCheckScannerInterface(int32_t sid)
{
    std::lock_guard<std::mutex> g(lock);
    return scanInit ? ok() : setErr(RECERR::RSD_NOCARD, "the scanner interface is not started");
}

RECAPI RECERR_T kRecCheckScannerReady(int32_t sid)
{
    std::lock_guard<std::mutex> g(lock);
    if (!scanInit)
        return setErr(RECERR::RSD_NOTREADY, "the scanner interface is not started");
    return deviceState(sid);
}

// ---- settings of a session ----

RECAPI RECERR_T kRecSetScanDefaults(int32_t sid)
{
    std::lock_guard<std::mutex> g(lock);
    Session& s = session(sid);
    std::u16string selected = s.selected;
    s = Session();
    s.selected = selected;
    return ok();
}

RECAPI RECERR_T kRecSetScanParamsBySettings(int32_t sid)
{
    std::lock_guard<std::mutex> g(lock);
    return deviceState(sid);
}

RECAPI RECERR_T kRecGetScanStartModeCapa(int32_t sid, int32_t* capa)
{
    return getValue(sid, capa, [](Session&) { return capaStartMode; });
}

RECAPI RECERR_T kRecGetScanStartMode(int32_t sid, int32_t* mode)
{
    return getValue(sid, mode, [](Session& s) { return s.startMode; });
}

RECAPI RECERR_T kRecSetScanStartMode(int32_t sid, int32_t mode)
{
    return setBit(sid, &Session::startMode, mode, capaStartMode);
}

RECAPI RECERR_T kRecGetScanPaperSourceCapa(int32_t sid, int32_t* capa)
{
    return getValue(sid, capa, [](Session&) { return capaSource; });
}

RECAPI RECERR_T kRecGetScanPaperSource(int32_t sid, int32_t* source)
{
    return getValue(sid, source, [](Session& s) { return s.source; });
}

RECAPI RECERR_T kRecSetScanPaperSource(int32_t sid, int32_t source)
{
    std::lock_guard<std::mutex> g(lock);
    if (!oneBitOf(source, capaSource))
        return setErr(RECERR::API_PARAMETER_ERR, "not a capability of the scanner");
    Session& s = session(sid);
    s.source = source;
    SIZE max = sourceSize(source);
    if (!fits(s.paper, max))
    {
        s.paper = { std::min(s.paper.cx, max.cx), std::min(s.paper.cy, max.cy) };
        s.area = { 0, 0, s.paper.cx, s.paper.cy };
    }
    return ok();
}

RECAPI RECERR_T kRecGetScanDuplexCapa(int32_t sid, int32_t* capa)
{
    return getValue(sid, capa, [](Session&) { return capaDuplex; });
}

RECAPI RECERR_T kRecGetScanDuplex(int32_t sid, int32_t* duplex)
{
    return getValue(sid, duplex, [](Session& s) { return s.duplex; });
}

RECAPI RECERR_T kRecSetScanDuplex(int32_t sid, int32_t duplex)
{
    return setBit(sid, &Session::duplex, duplex, capaDuplex);
}

RECAPI RECERR_T kRecGetScanResolutionCapa(int32_t sid, int32_t* capa)
{
    int32_t all = 0;
    for (auto& r : resolutions)
        all |= r.bit;
    return getValue(sid, capa, [all](Session&) { return all; });
}

RECAPI RECERR_T kRecGetScanResolution(int32_t sid, uint32_t* resolution)
{
    return getValue(sid, resolution, [](Session& s) { return s.resolution; });
}

RECAPI RECERR_T kRecSetScanResolution(int32_t sid, uint32_t resolution)
{
    std::lock_guard<std::mutex> g(lock);
    for (auto& r : resolutions)
        if (r.dpi == resolution)
        {
            session(sid).resolution = resolution;
            return ok();
        }
    return setErr(RECERR::API_PARAMETER_ERR, "resolution not supported");
}

RECAPI RECERR_T kRecGetScannerSize(int32_t sid, SIZE* size)
{
    return getValue(sid, size, [](Session& s) { return sourceSize(s.source); });
}

RECAPI RECERR_T kRecGetScannerFlatbedSize(int32_t sid, SIZE* size)
{
    return getValue(sid, size, [](Session&) { return flatbedSize; });
}

RECAPI RECERR_T kRecGetScannerADFSize(int32_t sid, SIZE* size)
{
    return getValue(sid, size, [](Session&) { return adfSize; });
}

RECAPI RECERR_T kRecGetScannerTransparencySize(int32_t sid, SIZE* size)
{
    return getValue(sid, size, [](Session&) { return transparencySize; });
}

RECAPI RECERR_T kRecGetScanPaperSize(int32_t sid, SIZE* size)
{
    return getValue(sid, size, [](Session& s) { return s.paper; });
}

RECAPI RECERR_T kRecSetScanPaperSize(int32_t sid, const SIZE* size)
{
    std::lock_guard<std::mutex> g(lock);
    Session& s = session(sid);
    if (!size || !fits(*size, sourceSize(s.source)))
        return setErr(RECERR::API_PARAMETER_ERR, "paper size does not fit the paper source");
    s.paper = *size;
    s.area = { 0, 0, size->cx, size->cy };
    return ok();
}

RECAPI RECERR_T kRecGetScanArea(int32_t sid, RECT* rect)
{
    return getValue(sid, rect, [](Session& s) { return s.area; });
}

RECAPI RECERR_T kRecSetScanArea(int32_t sid, const RECT* rect)
{
    std::lock_guard<std::mutex> g(lock);
    Session& s = session(sid);
    if (!rect || rect->left < 0 || rect->top < 0 || rect->left >= rect->right || rect->top >= rect->bottom ||
        rect->right > s.paper.cx || rect->bottom > s.paper.cy)
        return setErr(RECERR::API_PARAMETER_ERR, "scan area is not in the paper");
    s.area = *rect;
    return ok();
}

RECAPI RECERR_T kRecGetScanOrientationCapa(int32_t sid, int32_t* capa)
{
    return getValue(sid, capa, [](Session&) { return capaOrientation; });
}

RECAPI RECERR_T kRecGetScanOrientation(int32_t sid, int32_t* orientation)
{
    return getValue(sid, orientation, [](Session& s) { return s.orientation; });
}

RECAPI RECERR_T kRecSetScanOrientation(int32_t sid, int32_t orientation)
{
    return setBit(sid, &Session::orientation, orientation, capaOrientation);
}

RECAPI RECERR_T kRecGetScanAutoBrightnessCapa(int32_t sid, BOOL32* capa)
{
    return getValue(sid, capa, [](Session&) { return capaAutoBrightness; });
}

RECAPI RECERR_T kRecGetScanBrightnessMaxVal(int32_t sid, uint32_t* value)
{
    return getValue(sid, value, [](Session&) { return brightnessMax; });
}

RECAPI RECERR_T kRecGetScanBrightnessDefVal(int32_t sid, uint32_t* value)
{
    return getValue(sid, value, [](Session&) { return brightnessDef; });
}

RECAPI RECERR_T kRecGetScanBrightnessVal(int32_t sid, uint32_t* value)
{
    return getValue(sid, value, [](Session& s) { return s.brightness; });
}

RECAPI RECERR_T kRecSetScanBrightnessVal(int32_t sid, uint32_t value)
{
    return setLevel(sid, &Session::brightness, value, brightnessMax);
}

RECAPI RECERR_T kRecGetScanBrightness(int32_t sid, uint32_t* percent)
{
    return getValue(sid, percent, [](Session& s) { return percentOf(s.brightness, brightnessMax); });
}

RECAPI RECERR_T kRecSetScanBrightness(int32_t sid, uint32_t percent)
{
    return setLevel(sid, &Session::brightness, valueOf(percent, brightnessMax), brightnessMax);
}

RECAPI RECERR_T kRecGetScanContrastMaxVal(int32_t sid, uint32_t* value)
{
    return getValue(sid, value, [](Session&) { return contrastMax; });
}

RECAPI RECERR_T kRecGetScanContrastDefVal(int32_t sid, uint32_t* value)
{
    return getValue(sid, value, [](Session&) { return contrastDef; });
}

RECAPI RECERR_T kRecGetScanContrastVal(int32_t sid, uint32_t* value)
{
    return getValue(sid, value, [](Session& s) { return s.contrast; });
}

RECAPI RECERR_T kRecSetScanContrastVal(int32_t sid, uint32_t value)
{
    return setLevel(sid, &Session::contrast, value, contrastMax);
}

RECAPI RECERR_T kRecGetScanContrast(int32_t sid, uint32_t* percent)
{
    return getValue(sid, percent, [](Session& s) { return percentOf(s.contrast, contrastMax); });
}

RECAPI RECERR_T kRecSetScanContrast(int32_t sid, uint32_t percent)
{
    return setLevel(sid, &Session::contrast, valueOf(percent, contrastMax), contrastMax);
}

RECAPI RECERR_T kRecGetScanBitsPerSampleCapa(int32_t sid, int32_t* capa)
{
    return getValue(sid, capa, [](Session&) { return capaBps; });
}

RECAPI RECERR_T kRecGetScanBitsPerSample(int32_t sid, int32_t* bps)
{
    return getValue(sid, bps, [](Session& s) { return s.bps; });
}

RECAPI RECERR_T kRecSetScanBitsPerSample(int32_t sid, int32_t bps)
{
    return setBit(sid, &Session::bps, bps, capaBps);
}

RECAPI RECERR_T kRecGetScanDropoutCapa(int32_t sid, int32_t* capa)
{
    return getValue(sid, capa, [](Session&) { return capaDropout; });
}

RECAPI RECERR_T kRecGetScanDropout(int32_t sid, int32_t* dropout)
{
    return getValue(sid, dropout, [](Session& s) { return s.dropout; });
}

RECAPI RECERR_T kRecSetScanDropout(int32_t sid, int32_t dropout)
{
    return setBit(sid, &Session::dropout, dropout, capaDropout);
}

RECAPI RECERR_T kRecGetScanAdjustCapa(int32_t sid, int32_t* capa)
{
    return getValue(sid, capa, [](Session&) { return capaAdjust; });
}

// The feeder's state: the stand-in reports none (no RSDAS member).
RECAPI RECERR_T kRecGetScanADF(int32_t sid, int32_t* adf)
{
    return getValue(sid, adf, [](Session&) { return 0; });
}

RECAPI RECERR_T kRecGetScanErrorMode(int32_t sid, BOOL32* ignoreErrors)
{
    return getValue(sid, ignoreErrors, [](Session& s) { return s.ignoreErrors; });
}

RECAPI RECERR_T kRecSetScanErrorMode(int32_t sid, BOOL32 ignoreErrors)
{
    std::lock_guard<std::mutex> g(lock);
    session(sid).ignoreErrors = ignoreErrors ? 1 : 0;
    return ok();
}

RECAPI RECERR_T kRecGetScanParamSource(int32_t sid, BOOL32* paramSource)
{
    return getValue(sid, paramSource, [](Session& s) { return s.paramSource; });
}

RECAPI RECERR_T kRecSetScanParamSource(int32_t sid, BOOL32 paramSource)
{
    std::lock_guard<std::mutex> g(lock);
    session(sid).paramSource = paramSource ? 1 : 0;
    return ok();
}

// ---- paper sizes ----

RECAPI RECERR_T kRecGetScanStandardPaperSize(int32_t paper, SIZE* size)
{
    const SIZE* s = standardSize(paper);
    if (!s || !size)
        return setErr(RECERR::API_PARAMETER_ERR, "no such paper size");
    *size = *s;
    return ok();
}

RECAPI RECERR_T kRecIsScanPaperSizeSupported(int32_t sid, int32_t paper, BOOL32 portrait, int32_t source, BOOL32* supported)
{
    if (!supported || !standardSize(paper) || !oneBitOf(source, capaSource))
        return setErr(RECERR::API_PARAMETER_ERR, "no such paper size or source");
    *supported = (paperOrientations(paper, source) & (portrait ? RSDPO::PO_PORTRAIT : RSDPO::PO_LANDSCAPE)) != 0;
    return ok();
}

// With null arrays gives the count in *size; else fills at most *size entries and sets *size to
// the number filled.
RECAPI RECERR_T kRecGetScannerSizesSupported(int32_t sid, size_t* size, int32_t* paperSizes, int32_t* orientations, int32_t source)
{
    if (!size || !oneBitOf(source, capaSource))
        return setErr(RECERR::API_PARAMETER_ERR, "no such paper source");
    size_t n = 0;
    for (auto& p : papers)
    {
        int32_t po = paperOrientations(p.pp, source);
        if (po == 0)
            continue;
        if (paperSizes && orientations)
        {
            if (n >= *size)
                break;
            paperSizes[n] = p.pp;
            orientations[n] = po;
        }
        ++n;
    }
    *size = n;
    return ok();
}

// ---- scanning ----

RECAPI RECERR_T kRecScanPages(int32_t sid, const char* imgFile, int32_t format, ONETOUCH_FN callback, void* context)
{
    std::unique_lock<std::mutex> g(lock);
    RECERR_T rc = deviceState(sid);
    if (rc != RECERR::REC_OK)
        return rc;
    if (!imgFile)
        return setErr(RECERR::API_PARAMETER_ERR, "no image file");
    Session s = session(sid);
    g.unlock();
    int32_t w = s.area.right - s.area.left, h = s.area.bottom - s.area.top;
    if (s.orientation == RSDOR::OR_LANDSCAPE)
        std::swap(w, h);
    int32_t bpp = s.bps == RSDII::BPS_24 ? 24 : s.bps == RSDII::BPS_8 ? 8 : 1;
    Img img = blankImg((int32_t)((int64_t)w * s.resolution / 1000), (int32_t)((int64_t)h * s.resolution / 1000),
        bpp, (int32_t)s.resolution, (int32_t)s.resolution);
    int32_t pages = s.source == RSDPS::PS_ADF ? adfSheets * (s.duplex == RSDDX::DX_DUPLEX ? 2 : 1) : 1;
    int32_t written = 0;
    RECERR_T last = RECERR::REC_OK;
    for (int32_t n = 0; n < pages; ++n)
    {
        RECERR_T prc = writeImageFile(imgFile, img, format, written > 0);
        if (prc == RECERR::REC_OK)
            ++written;
        else
            last = prc;
        if (callback && callback(n, prc, context) != 0)
            break;
        if (prc != RECERR::REC_OK && !s.ignoreErrors)
            break;
    }
    return last == RECERR::REC_OK ? ok() : setErr(last, "a page could not be written");
}
