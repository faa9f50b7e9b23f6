// recapi.h - stand-in of the recognition engine, not the engine.
// Mirrors the enums and structs that cross the P/Invoke boundary (the numbers and layouts of
// src/ArgTypes.cs) and declares the state the stand-in's parts share: settings, pages, images
// and zones. Every function here is plain and computes its answer from its inputs.
#pragma once

#include <cstdint>
#include <cstdlib>
#include <cstring>
#include <map>
#include <mutex>
#include <string>
#include <vector>

#define RECAPI extern "C" __attribute__((visibility("default")))

typedef int32_t RECERR_T;
typedef int32_t BOOL32;

// ---- enums (src/ArgTypes.cs) ----
namespace BAR_ENA {
    constexpr int32_t BAR_DISABLED = 0;
    constexpr int32_t BAR_ENABLED = 1;
}
namespace BAR_TYPE {
    constexpr int32_t NONE = 0;
    constexpr int32_t CODE39 = 1;
    constexpr int32_t CODE128 = 2;
    constexpr int32_t EAN13 = 3;
    constexpr int32_t UPCA = 4;
    constexpr int32_t ITF = 5;
    constexpr int32_t PDF417 = 6;
    constexpr int32_t QR = 7;
    constexpr int32_t DATAMATRIX = 8;
    constexpr int32_t PHARMACODE = 20;
    constexpr int32_t UPC_EXT2 = 37;
    constexpr int32_t UPC_EXT5 = 38;
    constexpr int32_t BOUNDARIES = 41;
}
namespace CHR_FILTER {
    constexpr int32_t FILTER_DEFAULT = 0;
}
namespace DOCOPENMODE {
    constexpr int32_t DOCOPEN_REPLACE = 0;
    constexpr int32_t DOCOPEN_NEW = 1;
}
namespace FILLAREA_FLAGS {
    constexpr int32_t FILLAREA_NONE = 0;
}
namespace FILLINGMETHOD {
    constexpr int32_t FM_DEFAULT = 0;
    constexpr int32_t FM_OMNIFONT = 1;
    constexpr int32_t FM_DRAFTDOT = 2;
    constexpr int32_t FM_HANDPRINT = 3;
}
namespace FindTextAction {
    constexpr int32_t FTA_HIGHLIGHT = 1;
    constexpr int32_t FTA_UNDERLINE = 2;
    constexpr int32_t FTA_STRIKEOUT = 4;
}
namespace FindTextFlags {
    constexpr int32_t FTF_ANY = 0;
    constexpr int32_t FTF_MATCHCASE = 1;
    constexpr int32_t FTF_WHOLEWORD = 2;
}
namespace FTE_ZONE_STATE {
    constexpr int32_t FTE_ZONE_OK = 0;
}
namespace IMAGEINDEX {
    constexpr int32_t II_ORIGINAL = 0;
    constexpr int32_t II_CURRENT = 1;
    constexpr int32_t II_BW = 2;
}
namespace IMF_FORMAT {
    constexpr int32_t BMP_UNCOMPRESSED = 1;
    constexpr int32_t TIFF_UNCOMPRESSED = 2;
}
namespace IMG_LINEORDER {
    constexpr int32_t TOP_DOWN = 0;
    constexpr int32_t BOTTOM_UP = 1;
}
namespace IMG_PADDING {
    constexpr int32_t PAD_BYTEBOUNDARY = 0;
    constexpr int32_t PAD_WORDBOUNDARY = 1;
    constexpr int32_t PAD_DWORDBOUNDARY = 2;
}
namespace IMG_RGBORDER {
    constexpr int32_t COLOR_RGB = 0;
    constexpr int32_t COLOR_BGR = 1;
    constexpr int32_t COLOR_BGRA = 2;
}
namespace IMG_ROTATE {
    constexpr int32_t ROT_NO = 0;
    constexpr int32_t ROT_RIGHT = 1;
    constexpr int32_t ROT_DOWN = 2;
    constexpr int32_t ROT_LEFT = 3;
    constexpr int32_t ROT_MIRROR = 4;
    constexpr int32_t ROT_FLIP = 5;
}
namespace IMG_STRETCHMODE {
    constexpr int32_t STRETCH_DELETE = 0;
    constexpr int32_t STRETCH_AND = 1;
    constexpr int32_t STRETCH_OR = 2;
    constexpr int32_t STRETCH_AVG = 3;
}
namespace LANG_ENA {
    constexpr int32_t LANG_DISABLED = 0;
    constexpr int32_t LANG_ENABLED = 1;
}
namespace LANGUAGE_CODE {
    constexpr int32_t LCODE_NAME = 0;
    constexpr int32_t LCODE_ISO2 = 1;
}
namespace LANGUAGES {
    constexpr int32_t LANG_ENG = 0;
    constexpr int32_t LANG_GER = 1;
    constexpr int32_t LANG_FRE = 2;
    constexpr int32_t LANG_ITA = 3;
    constexpr int32_t LANG_SPA = 4;
    constexpr int32_t LANG_POR = 5;
    constexpr int32_t LANG_DUT = 6;
    constexpr int32_t LANG_POL = 7;
    constexpr int32_t LANG_RUS = 8;
    constexpr int32_t CURRENT_LANGUAGE = 127;
}
namespace LETTERINFO {
    constexpr uint32_t LI_NONE = 0x0u;
    constexpr uint32_t LI_WORDSTART = 0x1u;
    constexpr uint32_t LI_LINEEND = 0x2u;
    constexpr uint32_t LI_ENGINE_MASK = 0x3E0u;
    constexpr uint32_t LI_FILLING_MASK = 0x7C00u;
    constexpr uint32_t LI_BARTYPE_MASK = 0x3F000000u;
}
namespace LETTERSTRENGTH {
    constexpr int32_t LS_RAW = 0;
    constexpr int32_t LS_RECOGNIZED = 1;
}
namespace MODULEID {
    constexpr int32_t MID_NONE = 0;
    constexpr int32_t MID_API = 1;
    constexpr int32_t MID_IMG = 2;
    constexpr int32_t MID_IMF = 3;
    constexpr int32_t MID_CHR = 4;
    constexpr int32_t MID_SPL = 5;
    constexpr int32_t MID_STSMN = 6;
    constexpr int32_t MID_RSD = 7;
    constexpr int32_t MID_APIP = 8;
}
namespace OUTCODEPAGETYPE {
    constexpr int32_t OCP_SINGLEBYTE = 0;
    constexpr int32_t OCP_MULTIBYTE = 1;
}
namespace OUTPUTLEVEL {
    constexpr int32_t OL_TEXT = 0;
    constexpr int32_t OL_FLOW = 1;
    constexpr int32_t OL_PAGE = 2;
}
namespace PHOLE_FLAGS {
    constexpr int32_t PHOLE_DETECT = 1;
    constexpr int32_t PHOLE_REMOVE = 2;
}
namespace RECERR {
    constexpr int32_t OK = 0;
    constexpr int32_t REC_OK = 0;
    constexpr int32_t DONE_OK = 0;
    constexpr int32_t CHR_NOMORE_WARN = 1025;
    constexpr int32_t SPL_NOMORE_WARN = 1281;
    constexpr int32_t APIP_NOMORE_WARN = 2049;
    constexpr int32_t API_NOMORE_WARN = 257;
    constexpr int32_t API_PARAMETER_ERR = (int32_t)0x80040101;
    constexpr int32_t API_ERROR_ERR = (int32_t)0x80040102;
    constexpr int32_t API_MEMORY_ERR = (int32_t)0x80040103;
    constexpr int32_t API_INDEX_ERR = (int32_t)0x80040104;
    constexpr int32_t IMG_BITSPERPIXEL_ERR = (int32_t)0x80040201;
    constexpr int32_t IMF_FILE_ERR = (int32_t)0x80040301;
    constexpr int32_t IMF_FORMAT_ERR = (int32_t)0x80040302;
    constexpr int32_t STSMN_PARAMETER_ERR = (int32_t)0x80040601;
    constexpr int32_t STSMN_NOSETTING_ERR = (int32_t)0x80040602;
    constexpr int32_t RSD_NOCARD = (int32_t)0x80040701;
    constexpr int32_t RSD_NOTREADY = (int32_t)0x80040702;
}
namespace RECOGNITIONMODULE {
    constexpr int32_t RM_AUTO = 0;
}
namespace REF_ANCHOR_MODE {
    constexpr int32_t REF_ANCHOR_0 = 0;
    constexpr int32_t REF_ANCHOR_1 = 1;
    constexpr int32_t REF_ANCHOR_2 = 2;
    constexpr int32_t REF_ANCHOR_4 = 4;
}
namespace RETCODEINFO {
    constexpr int32_t RCI_OK = 0;
    constexpr int32_t RCI_WARNING = 1;
    constexpr int32_t RCI_ERROR = 2;
}
namespace RSDDX {
    constexpr int32_t DX_SIMPLEX = 1;
    constexpr int32_t DX_DUPLEX = 2;
}
namespace RSDII {
    constexpr int32_t BPS_1 = 1;
    constexpr int32_t BPS_8 = 2;
    constexpr int32_t BPS_24 = 4;
}
namespace RSDOR {
    constexpr int32_t OR_PORTRAIT = 1;
    constexpr int32_t OR_LANDSCAPE = 2;
}
namespace RSDPO {
    constexpr int32_t PO_PORTRAIT = 1;
    constexpr int32_t PO_LANDSCAPE = 2;
}
namespace RSDPP {
    constexpr int32_t PP_A4 = 1;
    constexpr int32_t PP_A5 = 2;
    constexpr int32_t PP_A3 = 3;
    constexpr int32_t PP_LETTER = 4;
    constexpr int32_t PP_LEGAL = 5;
}
namespace RSDPS {
    constexpr int32_t PS_FLATBED = 1;
    constexpr int32_t PS_ADF = 2;
}
namespace RSDRS {
    constexpr int32_t RS_100 = 1;
    constexpr int32_t RS_150 = 2;
    constexpr int32_t RS_200 = 4;
    constexpr int32_t RS_300 = 8;
    constexpr int32_t RS_400 = 16;
    constexpr int32_t RS_600 = 32;
}
namespace STSFLAGS {
    constexpr int32_t STSF_NONE = 0;
    constexpr int32_t STSF_READONLY = 1;
    constexpr int32_t STSF_NOSAVE = 2;
}
namespace STSTYPES {
    constexpr int32_t STS_NONE = 0;
    constexpr int32_t STS_INT = 1;
    constexpr int32_t STS_BOOL = 2;
    constexpr int32_t STS_DOUBLE = 3;
    constexpr int32_t STS_STRING = 4;
    constexpr int32_t STS_USTRING = 5;
    constexpr int32_t STS_ENUM = 6;
    constexpr int32_t STS_ARRAY_INT = 7;
    constexpr int32_t STS_ARRAY_BOOL = 8;
    constexpr int32_t STS_ARRAY_DOUBLE = 9;
    constexpr int32_t STS_ARRAY_ENUM = 10;
    constexpr int32_t STS_SET = 11;
}
namespace ZONETYPE {
    constexpr int32_t WT_FLOW = 0;
    constexpr int32_t WT_TABLE = 1;
}

// ---- structs (src/ArgTypes.cs, natural alignment) ----
struct RECT { int32_t left, top, right, bottom; };
struct POINT { int32_t x, y; };
struct SIZE { int32_t cx, cy; };

struct IMG_INFO
{
    SIZE Size;
    SIZE DPI;
    uint16_t BitsPerPixel;
    uint32_t BytesPerLine;
    BOOL32 IsPalette;
    void* DummyS;
};

struct CUT_INFO { POINT ptTop, ptBottom; };
struct RLINE { POINT ptStart, ptEnd; int32_t width; };

typedef int32_t (*CHECKWORD_FN)(const char16_t* word, const char16_t* section, int32_t userdata);

struct _ZONE
{
    RECT rectBBox;
    int32_t type;
    int32_t fm;
    int32_t rm;
    int32_t filter;
    int32_t chk_control;
    int32_t userdata;
    CHECKWORD_FN chk_fn;
    char16_t chk_sect[16];
};

struct CELL_INFO
{
    RECT rectBBox;
    int32_t type;
    uint32_t visible;
    int32_t lineWidth;
    int32_t lineStyle;
    int32_t lineColor;
};

struct COMB_CELL_INFO { RECT rectBBox; int32_t nLetters; };
struct FORMRECOGNITIONSTATE { int32_t matched; int32_t confidence; };

struct LETTER
{
    int32_t left, top, width, height;
    int32_t zone;
    int32_t fontSize;
    uint32_t ndxChoices, cntChoices;
    uint32_t ndxSuggestions, cntSuggestions;
    uint32_t ndxFontFace;
    uint32_t ndxColor;
    uint32_t info;
    uint32_t err;
    char16_t code;
};

struct STATISTIC { int32_t nPages, nZones, nLetters, nRejected, recTime; };
struct CLASSIFY_INFO { void* hClass; uint32_t confidence; };
struct FoundText { int32_t page, ndxWord, position, length; RECT rectBBox; };
struct _RPPERRORS { _RPPERRORS* next; RECERR_T rc; int32_t obj; int32_t page; };
struct _BAR_INFO { uint32_t BarFlags; int32_t BarID; char BarName[32]; };
struct HNR_BOXDATA { int32_t box_height, box_width, box_space; };
struct KRECMODULEINFO { int32_t ModuleID; const char* Version; };
struct LANGUAGE_INFO { int32_t codePage; int32_t spellDict; };
struct OUTPUTCONVERTERINFO { char16_t description[64]; char16_t extension[16]; };
#pragma pack(push, 2)
struct VDICTDESC { char desc[64]; };
struct SEnumTypeElement { const char* id; int32_t val; };
struct IOSTREAM_CB
{
    void* (*open)(const char16_t* name, int32_t mode);
    int32_t (*read)(void* s, void* buf, int32_t size);
    int32_t (*write)(void* s, void* buf, int32_t size);
    int64_t (*tell)(void* s);
    int64_t (*seek)(void* s, int64_t offset, int32_t origin);
    int32_t (*close)(void* s);
    int32_t (*access)(const char16_t* name, int32_t mode);
    int32_t (*commit)(void* s);
    int32_t (*trim)(void* s);
    int32_t (*is)(const char16_t* name);
};
#pragma pack(pop)

typedef int32_t (*PROGMON_FN)(int32_t percent, void* context);
typedef int32_t (*ONETOUCH_FN)(int32_t nPage, RECERR_T rc, void* context);

// ---- shared state of the stand-in ----

// One image of a page: rows top-down, each row padded to 4 bytes. 1 bpp is MSB first with
// 1 = black; 8 bpp is grey (0 = black) unless pal is set (entries 0xRRGGBB); 24 bpp is B,G,R;
// 32 bpp is B,G,R,A.
struct Img
{
    int32_t w = 0, h = 0, bpp = 0, dpix = 0, dpiy = 0;
    std::vector<uint32_t> pal;
    std::vector<uint8_t> px;
    // The letters an image file holds with this image (stubs/image.cpp).
    std::vector<LETTER> letters;
    int32_t stride() const { return ((w * bpp + 31) / 32) * 4; }
};

// A zone, user or OCR: the rectangles it is made of and its own fields (stubs/zones.cpp).
// anchorRegExp is the zone's regular expression: an anchor's, or a form field's data rule.
struct Zone
{
    _ZONE z {};
    std::vector<RECT> rects;
    std::u16string name, fieldName, anchorText, anchorRegExp;
    std::vector<std::pair<std::u16string, std::u16string>> attrs;
    std::vector<int32_t> refAnchors;
    std::vector<int32_t> barEna;
    BOOL32 barBinary = 0;
    int32_t fteState = 0;
    std::vector<CELL_INFO> cells;
    std::vector<COMB_CELL_INFO> combCells;
};

// A page: its images by IMAGEINDEX, zones and letters.
struct Page
{
    Img img[3];
    std::vector<Zone> zones, ocrZones;
    std::vector<LETTER> letters;
    std::u16string choices, suggestions, fontFaces;
    std::vector<uint32_t> letterPalette;
    std::vector<int32_t> languages;
    // The form template found for the page (stubs/zones.cpp): its name and attributes.
    std::u16string formTemplate;
    std::vector<std::pair<std::u16string, std::u16string>> templateAttrs;
    bool recognized = false;
    // Projective map of original-image points to current-image points, row-major 3x3, and the
    // lines and frames the last line removal found (stubs/image.cpp).
    double xform[9] = {1, 0, 0, 0, 1, 0, 0, 0, 1};
    std::vector<RLINE> lines;
    std::vector<CELL_INFO> frames;
};

// Errors: every entry point returns through setErr, which keeps the thread's last error.
RECERR_T setErr(RECERR_T rc, const char* text = nullptr, int32_t ext = 0);
inline RECERR_T ok() { return setErr(0); }

// Memory handed to the caller, released by kRecFree.
void* recAlloc(size_t n);
char16_t* recDupU16(const std::u16string& s);
char* recDupStr(const std::string& s);

// UTF-8 / UTF-16 conversion.
std::u16string toU16(const std::string& s);
std::string toU8(const std::u16string& s);
size_t u16len(const char16_t* s);

// Pages are pointers to Page; isPage tells a live one.
Page* newPage();
bool isPage(void* h);
void deletePage(Page* p);
// The engine keeps no callback over its start and stop (the caller's library lets them all go):
// kRecInit and kRecQuit forget every progress monitor (stubs/recog.cpp) and the check-word
// callbacks of every live page's zones. Documents keep none (stubs/plus.cpp).
void forgetMonitors();
void forgetCheckWords();
void forgetCheckWords(Page& page);

// Settings of a collection by name (stubs/settings.cpp). The getters give dflt for an unknown name.
int32_t stsGetInt(int32_t sid, const char* name, int32_t dflt = 0);
double stsGetDouble(int32_t sid, const char* name, double dflt = 0);
std::string stsGetString(int32_t sid, const char* name);
std::u16string stsGetUString(int32_t sid, const char* name);
std::vector<int32_t> stsGetIntArray(int32_t sid, const char* name);
bool stsSetInt(int32_t sid, const char* name, int32_t value);
bool stsSetString(int32_t sid, const char* name, const std::string& value);
bool stsSetIntArray(int32_t sid, const char* name, const std::vector<int32_t>& value);
// Engine start and stop (stubs/settings.cpp): the first start builds the settings tree; a stop
// resets collection 0 to its defaults.
void stsStart();
void stsStop();

// Entry points the stand-in's parts call one another through (engine.cpp, settings.cpp, common.cpp,
// recog.cpp).
RECAPI RECERR_T kRecInit(const char* companyName, const char* productName);
RECAPI RECERR_T kRecQuit();
RECAPI RECERR_T kRecGetStringSettingW(int32_t sid, const char16_t* setting, char16_t** pValue);
RECAPI RECERR_T kRecSettingGetHandle(void* root_of_query, const char* symb_name, void** ret_handle, BOOL32* has_setting);
RECAPI RECERR_T kRecSettingGetInt(int32_t sid, void* sett, int32_t* value);
RECAPI RECERR_T kRecSettingSetInt(int32_t sid, void* sett, int32_t value);
RECAPI RECERR_T kRecSettingSetToDefault(int32_t sid, void* sett, BOOL32 whole_subtree);
RECAPI RECERR_T kRecSettingSave(int32_t sid, void* sett, const char* filename, BOOL32 save_all, BOOL32 append);
RECAPI RECERR_T kRecSettingLoad(int32_t sid, const char* filename);
RECAPI RECERR_T kRecFree(void* p);
RECAPI RECERR_T kRecSetCBProgMon(int32_t sid, PROGMON_FN callback, void* context);

// Image files (stubs/image.cpp): uncompressed BMP (one page) and TIFF (several pages), each
// page with the letters of its Img. The file reads and writes go through the IO-stream handler
// when one is set.
RECERR_T readImageFile(const std::string& path, std::vector<Img>& pages, int32_t* format = nullptr);
RECERR_T writeImageFile(const std::string& path, const Img& img, int32_t format, bool append);
Img blankImg(int32_t w, int32_t h, int32_t bpp, int32_t dpix, int32_t dpiy);
// The area r of src (r inside src), same format and resolution.
Img cropImg(const Img& src, const RECT& r);

// File access through the IO-stream handler when one is set (stubs/recog.cpp), else stdio.
bool fileRead(const std::string& path, std::vector<uint8_t>& data);
bool fileWrite(const std::string& path, const std::vector<uint8_t>& data, bool append = false);

// Recognition (stubs/recog.cpp): makes the OCR zones, gives letters to zones, calls the
// progress monitor of sid and the zones' check-word callbacks.
RECERR_T recognizePage(int32_t sid, Page* page);
// A letter is rejected when its err has the RE_SUSPECT_THR bit or its code is the session's rejected symbol.
bool isRejected(int32_t sid, const LETTER& l);
// A page's text: its letters in order, a line end after letters with LI_LINEEND.
std::u16string pageText(const Page* page);
