// settings.cpp - stand-in of the recognition engine's settings store, not the engine.
// The plain rules it applies:
// - One tree of dotted names ("Kernel.Img.Rotation"), built once per process on the first start
//   and never freed, so a handle (a pointer to a node) stays valid across kRecQuit and kRecInit.
//   A node with has_setting false is a branch ("Kernel.Img"). The built-in settings are those
//   the settings layer reads (Settings.settingNames and settingNamesPlus), each with the type
//   its typed property reads and a plain default. An unknown name is STSMN_NOSETTING_ERR.
// - Collections: 0 is the base; a new one starts as a copy of the one it is made from. A
//   collection keeps only the values set in it; every other setting reads its default, which all
//   collections share. Setting to default forgets the collection's value. Deleting a collection
//   forgets its progress monitor.
// - kRecSetDefaults resets the "Kernel" subtree of a collection; kRecQuit resets collection 0
//   (the others live on until their owners delete them).
// - A clone is a new setting of the same type, flags, default and values in every collection,
//   remembering its origin. Deleting a setting that has children leaves a branch.
// - Settings files are UTF-8 text: a first line starting with '#' that names the format, then
//   one line "dotted.name=value" per setting. A value is an int (an enum's element id), a
//   double, a string with \\, \n and \r escaped, or an array's elements joined by ','. Saving
//   writes the setting and its subtree (the whole tree for handle 0): every value with save_all,
//   else only values that differ from the default; STSF_NOSAVE settings are never written.
//   Loading sets every known, writable setting the file names and skips unknown names. The files
//   are read and written through the IO-stream handler when it claims the name (stubs/recog.cpp).
#include "recapi.h"

#include <algorithm>
#include <cstdio>
#include <set>

namespace
{
    // A value of any type: ints for int, bool, enum and their arrays; doubles for double and
    // double arrays; UTF-8 text for both string types.
    struct Value
    {
        std::vector<int32_t> i;
        std::vector<double> d;
        std::string s;
        bool operator==(const Value& o) const { return i == o.i && d == o.d && s == o.s; }
    };

    struct Node
    {
        std::string seg, name;
        Node* parent = nullptr;
        std::vector<Node*> children;
        bool has = false;
        int32_t type = STSTYPES::STS_NONE;
        int32_t flags = STSFLAGS::STSF_NONE;
        Value def;
        std::vector<std::pair<std::string, int32_t>> enums;
        Node* origin = nullptr;
    };

    typedef std::map<Node*, Value> Collection;

    enum Kind { K_NONE, K_INT, K_DOUBLE, K_STRING, K_INTARRAY, K_DOUBLEARRAY };

    std::mutex lock;
    Node* root = nullptr;
    std::set<Node*> live;
    std::map<int32_t, Collection> colls;
    int32_t nextSid = 1;
    const int32_t MAX_COLLECTIONS = 1024;

    // Values handed back by pointer that the caller does not free: valid until the thread's next
    // call of the same kind.
    thread_local std::string retStr;
    thread_local std::u16string retU16;
    thread_local std::vector<int32_t> retInts;
    thread_local std::vector<double> retDoubles;

    Kind kindOf(int32_t type)
    {
        switch (type)
        {
        case STSTYPES::STS_INT: case STSTYPES::STS_BOOL: case STSTYPES::STS_ENUM: return K_INT;
        case STSTYPES::STS_DOUBLE: return K_DOUBLE;
        case STSTYPES::STS_STRING: case STSTYPES::STS_USTRING: return K_STRING;
        case STSTYPES::STS_ARRAY_INT: case STSTYPES::STS_ARRAY_BOOL:
        case STSTYPES::STS_ARRAY_ENUM: case STSTYPES::STS_SET: return K_INTARRAY;
        case STSTYPES::STS_ARRAY_DOUBLE: return K_DOUBLEARRAY;
        default: return K_NONE;
        }
    }

    int32_t sizeOf(const Node* n)
    {
        return (int32_t)(n->def.i.size() + n->def.d.size());
    }

    // The elements of a value that hold a T.
    std::vector<int32_t>& itemsOf(Value& v, int32_t) { return v.i; }
    std::vector<double>& itemsOf(Value& v, double) { return v.d; }

    std::vector<std::string> split(const std::string& s, char sep)
    {
        std::vector<std::string> parts(1);
        for (char c : s)
            if (c == sep)
                parts.emplace_back();
            else
                parts.back() += c;
        return parts;
    }

    Node* child(const Node* p, const std::string& seg)
    {
        for (Node* c : p->children)
            if (c->seg == seg)
                return c;
        return nullptr;
    }

    Node* find(Node* from, const std::string& name)
    {
        if (name.empty())
            return from;
        for (const std::string& seg : split(name, '.'))
            if (!(from = child(from, seg)))
                return nullptr;
        return from;
    }

    // The node of a handle: the root for 0, null for anything that is not a live node.
    Node* nodeOf(void* h)
    {
        if (!h)
            return root;
        return live.count((Node*)h) ? (Node*)h : nullptr;
    }

    void subtree(Node* n, std::vector<Node*>& out)
    {
        out.push_back(n);
        for (Node* c : n->children)
            subtree(c, out);
    }

    // The nodes a call on sett reaches: the setting alone, or the node's whole subtree.
    RECERR_T reached(void* sett, BOOL32 whole_subtree, std::vector<Node*>& nodes)
    {
        Node* n = nodeOf(sett);
        if (!n)
            return setErr(RECERR::API_PARAMETER_ERR, "not a setting handle");
        if (!whole_subtree && !n->has)
            return setErr(RECERR::STSMN_NOSETTING_ERR, ("no setting at node: " + n->name).c_str());
        if (whole_subtree)
            subtree(n, nodes);
        else
            nodes.push_back(n);
        return 0;
    }

    const Value& valueIn(const Collection& c, Node* n)
    {
        auto it = c.find(n);
        return it != c.end() ? it->second : n->def;
    }

    // An enum (or enum array) element reads as its id; a set's elements are flags.
    const std::vector<std::pair<std::string, int32_t>>& idsOf(const Node* n)
    {
        static const std::vector<std::pair<std::string, int32_t>> none;
        return n->type == STSTYPES::STS_ENUM || n->type == STSTYPES::STS_ARRAY_ENUM ? n->enums : none;
    }

    std::string elemText(const Node* n, int32_t v)
    {
        for (const auto& e : idsOf(n))
            if (e.second == v)
                return e.first;
        return std::to_string(v);
    }

    std::string doubleText(double v)
    {
        char buf[32];
        snprintf(buf, sizeof buf, "%.17g", v);
        return buf;
    }

    // The symbolic form of a value: the form GetSymbolic gives and the settings file holds.
    std::string valueText(const Node* n, const Value& v)
    {
        if (kindOf(n->type) == K_STRING)
            return v.s;
        std::string t;
        for (size_t k = 0; k < v.i.size(); ++k)
            t += (k ? "," : "") + elemText(n, v.i[k]);
        for (size_t k = 0; k < v.d.size(); ++k)
            t += (k ? "," : "") + doubleText(v.d[k]);
        return t;
    }

    // Reads a value of n's type from its symbolic form; false when the text is no such value.
    bool parseValue(const Node* n, const std::string& t, Value& v)
    {
        Kind kind = kindOf(n->type);
        v = Value();
        if (kind == K_STRING)
        {
            v.s = t;
            return true;
        }
        for (const std::string& e : split(t, ','))
        {
            char* end = nullptr;
            if (kind == K_DOUBLE || kind == K_DOUBLEARRAY)
            {
                v.d.push_back(strtod(e.c_str(), &end));
                if (e.empty() || *end)
                    return false;
                continue;
            }
            bool named = false;
            for (const auto& el : idsOf(n))
                if (el.first == e)
                    v.i.push_back(el.second), named = true;
            if (!named)
            {
                v.i.push_back((int32_t)strtoll(e.c_str(), &end, 0));
                if (e.empty() || *end)
                    return false;
            }
        }
        return true;
    }

    std::string escape(const std::string& s)
    {
        std::string r;
        for (char c : s)
            r += c == '\\' ? "\\\\" : c == '\n' ? "\\n" : c == '\r' ? "\\r" : std::string(1, c);
        return r;
    }

    std::string unescape(const std::string& s)
    {
        std::string r;
        for (size_t k = 0; k < s.size(); ++k)
        {
            if (s[k] == '\\' && k + 1 < s.size())
            {
                char c = s[++k];
                r += c == 'n' ? '\n' : c == 'r' ? '\r' : c;
            }
            else
                r += s[k];
        }
        return r;
    }

    // Makes the node of a dotted name under r, with the branches on the way; null when the name
    // has an empty part.
    Node* makeNode(Node* r, const std::string& name)
    {
        std::vector<std::string> segs = split(name, '.');
        for (const std::string& seg : segs)
            if (seg.empty())
                return nullptr;
        for (const std::string& seg : segs)
        {
            Node* c = child(r, seg);
            if (!c)
            {
                c = new Node();
                c->seg = seg;
                c->name = r == root ? seg : r->name + "." + seg;
                c->parent = r;
                r->children.push_back(c);
                live.insert(c);
            }
            r = c;
        }
        return r;
    }

    // Every setting creator ends here: makes the setting name under root_of_creation.
    RECERR_T create(void** out, void* rootH, const char* name, int32_t type, int32_t flags,
                    const Value& def, const SEnumTypeElement* elements)
    {
        std::lock_guard<std::mutex> g(lock);
        if (out)
            *out = nullptr;
        Node* r = nodeOf(rootH);
        if (!out || !r || !name)
            return setErr(RECERR::API_PARAMETER_ERR, "bad handle or name");
        std::vector<std::pair<std::string, int32_t>> enums;
        for (; elements && elements->id; ++elements)
            enums.emplace_back(elements->id, elements->val);
        bool enumType = type == STSTYPES::STS_ENUM || type == STSTYPES::STS_ARRAY_ENUM || type == STSTYPES::STS_SET;
        if (enumType && enums.empty())
            return setErr(RECERR::API_PARAMETER_ERR, "an enum setting needs its elements");
        Node* existing = find(r, name);
        if (existing && existing->has)
            return setErr(RECERR::STSMN_PARAMETER_ERR, ("a setting of that name exists: " + existing->name).c_str());
        Node* n = makeNode(r, name);
        if (!n || n == root)
            return setErr(RECERR::STSMN_PARAMETER_ERR, "bad setting name");
        n->has = true;
        n->type = type;
        n->flags = flags;
        n->def = def;
        n->enums = enums;
        *out = n;
        return ok();
    }

    // Finds the setting of a value call and, for sid >= 0, its collection; checks the kind. Gives
    // 0 or the error already set.
    RECERR_T lookup(int32_t sid, void* h, Kind kind, Node*& n, Collection*& c)
    {
        n = nodeOf(h);
        if (!n)
            return setErr(RECERR::API_PARAMETER_ERR, "not a setting handle");
        if (!n->has)
            return setErr(RECERR::STSMN_NOSETTING_ERR, ("no setting at node: " + n->name).c_str());
        if (kind != K_NONE && kindOf(n->type) != kind)
            return setErr(RECERR::STSMN_PARAMETER_ERR, ("the setting is of another type: " + n->name).c_str());
        if (sid >= 0)
        {
            auto it = colls.find(sid);
            if (it == colls.end())
                return setErr(RECERR::API_PARAMETER_ERR, "no such settings collection");
            c = &it->second;
        }
        return 0;
    }

    // The value of a setting in sid, or its default for sid < 0.
    RECERR_T read(int32_t sid, void* h, Kind kind, Value& v)
    {
        Node* n;
        Collection* c = nullptr;
        if (RECERR_T rc = lookup(sid, h, kind, n, c))
            return rc;
        v = c ? valueIn(*c, n) : n->def;
        return 0;
    }

    // A setting to write in sid: lookup, and no read-only one.
    RECERR_T write(int32_t sid, void* h, Kind kind, Node*& n, Collection*& c)
    {
        if (RECERR_T rc = lookup(sid, h, kind, n, c))
            return rc;
        if (n->flags & STSFLAGS::STSF_READONLY)
            return setErr(RECERR::STSMN_PARAMETER_ERR, ("read-only setting: " + n->name).c_str());
        return 0;
    }

    // Gets one scalar or element of a setting in sid, or its default for sid < 0.
    template <typename T>
    RECERR_T getAt(int32_t sid, void* h, Kind kind, int32_t index, T* value)
    {
        std::lock_guard<std::mutex> g(lock);
        Value v;
        if (RECERR_T rc = read(sid, h, kind, v))
            return rc;
        const std::vector<T>& items = itemsOf(v, T());
        if (index < 0 || index >= (int32_t)items.size())
            return setErr(RECERR::API_INDEX_ERR, "array index out of range");
        if (!value)
            return setErr(RECERR::API_PARAMETER_ERR, "no place for the value");
        *value = items[index];
        return ok();
    }

    template <typename T>
    RECERR_T setAt(int32_t sid, void* h, Kind kind, int32_t index, T value)
    {
        std::lock_guard<std::mutex> g(lock);
        Node* n;
        Collection* c;
        if (RECERR_T rc = write(sid, h, kind, n, c))
            return rc;
        if (index < 0 || index >= sizeOf(n))
            return setErr(RECERR::API_INDEX_ERR, "array index out of range");
        Value v = valueIn(*c, n);
        itemsOf(v, T())[index] = value;
        (*c)[n] = v;
        return ok();
    }

    // Hands back a whole array of a setting in sid, or its default for sid < 0.
    template <typename T>
    RECERR_T getArray(int32_t sid, void* h, Kind kind, T** out, std::vector<T>& ret)
    {
        std::lock_guard<std::mutex> g(lock);
        Value v;
        if (RECERR_T rc = read(sid, h, kind, v))
            return rc;
        if (!out)
            return setErr(RECERR::API_PARAMETER_ERR, "no place for the value");
        ret = itemsOf(v, T());
        ret.reserve(1);
        *out = ret.data();
        return ok();
    }

    template <typename T>
    RECERR_T setArray(int32_t sid, void* h, Kind kind, const T* value)
    {
        std::lock_guard<std::mutex> g(lock);
        Node* n;
        Collection* c;
        if (RECERR_T rc = write(sid, h, kind, n, c))
            return rc;
        if (!value)
            return setErr(RECERR::API_PARAMETER_ERR, "no value");
        Value v = n->def;
        std::vector<T>& items = itemsOf(v, T());
        items.assign(value, value + items.size());
        (*c)[n] = v;
        return ok();
    }

    RECERR_T getString(int32_t sid, void* h, const char** out8, const char16_t** out16)
    {
        std::lock_guard<std::mutex> g(lock);
        Value v;
        if (RECERR_T rc = read(sid, h, K_STRING, v))
            return rc;
        if (!out8 && !out16)
            return setErr(RECERR::API_PARAMETER_ERR, "no place for the value");
        if (out8)
            retStr = v.s, *out8 = retStr.c_str();
        else
            retU16 = toU16(v.s), *out16 = retU16.c_str();
        return ok();
    }

    RECERR_T setString(int32_t sid, void* h, const std::string& s)
    {
        std::lock_guard<std::mutex> g(lock);
        Node* n;
        Collection* c;
        if (RECERR_T rc = write(sid, h, K_STRING, n, c))
            return rc;
        Value v;
        v.s = s;
        (*c)[n] = v;
        return ok();
    }

    // The built-in settings: name, type, array size, default in symbolic form (an array's first
    // elements; the rest are 0) and, for an enum, its element ids valued 0, 1, 2...
    struct BuiltIn
    {
        const char* name;
        int32_t type;
        int32_t size;
        const char* def;
        const char* enums;
    };

    const char* const ROTATIONS = "ROT_NO,ROT_RIGHT,ROT_DOWN,ROT_LEFT,ROT_MIRROR,ROT_FLIP";

    const BuiltIn builtIns[] = {
        {"Kernel.TimeOut", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Decomp.EnableNonGrid", STSTYPES::STS_BOOL, 1, "1", nullptr},
        {"Kernel.Decomp.ForceSingleColumn", STSTYPES::STS_BOOL, 1, "0", nullptr},
        {"Kernel.Decomp.PageDesc", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Img.ViewDownsample", STSTYPES::STS_BOOL, 1, "0", nullptr},
        {"Kernel.Img.KeepOriginalImage", STSTYPES::STS_BOOL, 1, "1", nullptr},
        {"Kernel.Img.FaxCorrectionEnabled", STSTYPES::STS_BOOL, 1, "0", nullptr},
        {"Kernel.Img.Thumbnail.BitsPerPixel", STSTYPES::STS_INT, 1, "24", nullptr},
        {"Kernel.Img.Thumbnail.Size.X", STSTYPES::STS_INT, 1, "64", nullptr},
        {"Kernel.Img.Thumbnail.Size.Y", STSTYPES::STS_INT, 1, "64", nullptr},
        {"Kernel.Img.Thumbnail.Color", STSTYPES::STS_INT, 1, "0xFFFFFF", nullptr},
        {"Kernel.Img.Binarization.SecondaryMode", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Img.Binarization.Brightness", STSTYPES::STS_INT, 1, "50", nullptr},
        {"Kernel.Img.Binarization.Threshold", STSTYPES::STS_INT, 1, "128", nullptr},
        {"Kernel.Img.Invert", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Img.Deskew.Mode", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Img.Deskew.Slope", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Img.Rotation", STSTYPES::STS_ENUM, 1, "ROT_NO", ROTATIONS},
        {"Kernel.Img.LineOrder", STSTYPES::STS_ENUM, 1, "TOP_DOWN", "TOP_DOWN,BOTTOM_UP"},
        {"Kernel.Img.Padding", STSTYPES::STS_ENUM, 1, "PAD_BYTEBOUNDARY", "PAD_BYTEBOUNDARY,PAD_WORDBOUNDARY,PAD_DWORDBOUNDARY"},
        {"Kernel.Img.RGBOrder", STSTYPES::STS_ENUM, 1, "COLOR_RGB", "COLOR_RGB,COLOR_BGR,COLOR_BGRA"},
        {"Kernel.Img.StretchMode", STSTYPES::STS_ENUM, 1, "STRETCH_DELETE", "STRETCH_DELETE,STRETCH_AND,STRETCH_OR,STRETCH_AVG"},
        {"Kernel.Img.ResolutionEnhancement", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Img.DespeckleMode", STSTYPES::STS_BOOL, 1, "0", nullptr},
        {"Kernel.Img.Binarization.PrimaryMode", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Decomp.Method", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.OcrMgr.DefaultRecognitionModule", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Img.DropoutColor.Red", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Img.DropoutColor.Green", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Img.DropoutColor.Blue", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.OcrMgr.TradeOff", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.OcrMgr.DefaultFillingMethod", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.OcrMgr.RetainColor", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Ocr.OMR.Fill", STSTYPES::STS_BOOL, 1, "0", nullptr},
        {"Kernel.Ocr.OMR.Frame", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Ocr.OMR.Sense", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Ocr.HNR.Database", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Ocr.HNR.box_height", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Ocr.HNR.box_space", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Ocr.HNR.box_width", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Ocr.HNR.Spaces", STSTYPES::STS_BOOL, 1, "0", nullptr},
        {"Kernel.Imf.JPG.Quality", STSTYPES::STS_INT, 1, "75", nullptr},
        {"Kernel.OcrMgr.BarTypes", STSTYPES::STS_ARRAY_BOOL, BAR_TYPE::BOUNDARIES, "1", nullptr},
        {"Global.UILanguage", STSTYPES::STS_STRING, 1, "ENG", nullptr},
        {"Kernel.Imf.PDF.UseTagInfo", STSTYPES::STS_BOOL, 1, "0", nullptr},
        {"Kernel.Chr.DefaultFilter", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.OcrMgr.Training.FileName", STSTYPES::STS_STRING, 1, "", nullptr},
        {"Kernel.Languages", STSTYPES::STS_ARRAY_BOOL, LANGUAGES::CURRENT_LANGUAGE, "1", nullptr},
        {"Kernel.Chr.LanguagesPlus", STSTYPES::STS_USTRING, 1, "", nullptr},
        {"Kernel.Chr.FilterPlus", STSTYPES::STS_USTRING, 1, "", nullptr},
        {"Kernel.DTXT.DirectTxtFormat", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Chr.Rejected", STSTYPES::STS_INT, 1, "0x7E", nullptr},
        {"Kernel.Chr.Missing", STSTYPES::STS_INT, 1, "0x5E", nullptr},
        {"Kernel.OcrMgr.Spell.SpellEnabled", STSTYPES::STS_BOOL, 1, "0", nullptr},
        {"Kernel.OcrMgr.Spell.SpellLang", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Imf.JPG.GrayQualityMult", STSTYPES::STS_DOUBLE, 1, "1", nullptr},
        {"Kernel.Imf.JP2K.QualityModeIsSlopeThrBased", STSTYPES::STS_BOOL, 1, "0", nullptr},
        {"Kernel.Imf.JP2K.AlternativeCfg", STSTYPES::STS_BOOL, 1, "0", nullptr},
        {"Kernel.Imf.JP2K.ColorSlopeThrMin", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Imf.JP2K.ColorSlopeThrMax", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Imf.JP2K.GraySlopeThrMin", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Imf.JP2K.GraySlopeThrMax", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Imf.JPG.JPGCodingFlags", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.RPP.RecThreadCount", STSTYPES::STS_INT, 1, "1", nullptr},
        {"Kernel.Imf.WMP.Quality", STSTYPES::STS_INT, 1, "75", nullptr},
        {"Kernel.OcrMgr.PDF.RecognitionMode", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.OcrMgr.PDF.ProcessingMode", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Imf.PDF.PDFSecurity.Type", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.DTxt.PDF.BWQuality", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.DTxt.PDF.ColorQuality", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.DTxt.PDF.UseMRC", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Kernel.Imf.PDF.Compatibility", STSTYPES::STS_INT, 1, "0", nullptr},
        {"APIPlus.Output.OutputLevel", STSTYPES::STS_ENUM, 1, "OL_TEXT", "OL_TEXT,OL_FLOW,OL_PAGE"},
        {"APIPlus.Output.TextFormat", STSTYPES::STS_STRING, 1, "TXT", nullptr},
        {"APIPlus.HPAGE.SaveFlags", STSTYPES::STS_INT, 1, "0", nullptr},
        {"Formatter.df.mode", STSTYPES::STS_INT, 1, "0", nullptr},
    };

    void buildTree()
    {
        root = new Node();
        live.insert(root);
        colls[0];
        for (const BuiltIn& b : builtIns)
        {
            Node* n = makeNode(root, b.name);
            n->has = true;
            n->type = b.type;
            if (b.enums)
            {
                std::vector<std::string> ids = split(b.enums, ',');
                for (size_t k = 0; k < ids.size(); ++k)
                    n->enums.emplace_back(ids[k], (int32_t)k);
            }
            parseValue(n, b.def, n->def);
            if (kindOf(b.type) == K_INTARRAY || kindOf(b.type) == K_INT)
                n->def.i.resize(b.size);
        }
    }

    // The setting named by name in sid, for the stand-in's other parts; null when there is none.
    const Value* namedValue(int32_t sid, const char* name, Kind kind, Node** node = nullptr)
    {
        auto it = colls.find(sid);
        Node* n = root ? find(root, name) : nullptr;
        if (it == colls.end() || !n || !n->has || kindOf(n->type) != kind)
            return nullptr;
        if (node)
            *node = n;
        return &valueIn(it->second, n);
    }

    bool setNamed(int32_t sid, const char* name, Kind kind, const Value& v)
    {
        std::lock_guard<std::mutex> g(lock);
        Node* n = nullptr;
        const Value* old = namedValue(sid, name, kind, &n);
        if (!old || (kind == K_INTARRAY && v.i.size() != old->i.size()))
            return false;
        colls[sid][n] = v;
        return true;
    }
}

// ---- shared with the stand-in's other parts ----

void stsStart()
{
    std::lock_guard<std::mutex> g(lock);
    if (!root)
        buildTree();
}

void stsStop()
{
    std::lock_guard<std::mutex> g(lock);
    colls[0].clear();
}

int32_t stsGetInt(int32_t sid, const char* name, int32_t dflt)
{
    std::lock_guard<std::mutex> g(lock);
    const Value* v = namedValue(sid, name, K_INT);
    return v ? v->i[0] : dflt;
}

double stsGetDouble(int32_t sid, const char* name, double dflt)
{
    std::lock_guard<std::mutex> g(lock);
    const Value* v = namedValue(sid, name, K_DOUBLE);
    return v ? v->d[0] : dflt;
}

std::string stsGetString(int32_t sid, const char* name)
{
    std::lock_guard<std::mutex> g(lock);
    const Value* v = namedValue(sid, name, K_STRING);
    return v ? v->s : std::string();
}

std::u16string stsGetUString(int32_t sid, const char* name)
{
    return toU16(stsGetString(sid, name));
}

std::vector<int32_t> stsGetIntArray(int32_t sid, const char* name)
{
    std::lock_guard<std::mutex> g(lock);
    const Value* v = namedValue(sid, name, K_INTARRAY);
    return v ? v->i : std::vector<int32_t>();
}

bool stsSetInt(int32_t sid, const char* name, int32_t value)
{
    Value v;
    v.i.push_back(value);
    return setNamed(sid, name, K_INT, v);
}

bool stsSetString(int32_t sid, const char* name, const std::string& value)
{
    Value v;
    v.s = value;
    return setNamed(sid, name, K_STRING, v);
}

bool stsSetIntArray(int32_t sid, const char* name, const std::vector<int32_t>& value)
{
    Value v;
    v.i = value;
    return setNamed(sid, name, K_INTARRAY, v);
}

// ---- collections ----

RECAPI int32_t kRecCreateSettingsCollection(int32_t sid)
{
    std::lock_guard<std::mutex> g(lock);
    auto it = colls.find(sid);
    if (it == colls.end())
        return setErr(RECERR::API_PARAMETER_ERR, "no such settings collection"), -1;
    if ((int32_t)colls.size() >= MAX_COLLECTIONS)
        return setErr(RECERR::API_MEMORY_ERR, "no more settings collections"), -1;
    int32_t id = nextSid++;
    colls[id] = it->second;
    ok();
    return id;
}

RECAPI RECERR_T kRecDeleteSettingsCollection(int32_t sid)
{
    {
        std::lock_guard<std::mutex> g(lock);
        if (sid == 0 || !colls.erase(sid))
            return setErr(RECERR::API_PARAMETER_ERR, "no such settings collection, or the base one");
    }
    return kRecSetCBProgMon(sid, nullptr, nullptr);
}

RECAPI RECERR_T kRecSetDefaults(int32_t sid)
{
    std::lock_guard<std::mutex> g(lock);
    auto it = colls.find(sid);
    if (it == colls.end())
        return setErr(RECERR::API_PARAMETER_ERR, "no such settings collection");
    std::vector<Node*> nodes;
    if (Node* kernel = find(root, "Kernel"))
        subtree(kernel, nodes);
    for (Node* n : nodes)
        it->second.erase(n);
    return ok();
}

RECAPI RECERR_T kRecSettingSetToDefault(int32_t sid, void* sett, BOOL32 whole_subtree)
{
    std::lock_guard<std::mutex> g(lock);
    auto it = colls.find(sid);
    std::vector<Node*> nodes;
    if (it == colls.end())
        return setErr(RECERR::API_PARAMETER_ERR, "no such settings collection");
    if (RECERR_T rc = reached(sett, whole_subtree, nodes))
        return rc;
    for (Node* m : nodes)
        it->second.erase(m);
    return ok();
}

RECAPI RECERR_T kRecSettingCopyValues(void* sett, int32_t src_sid, int32_t dst_sid, BOOL32 whole_subtree)
{
    std::lock_guard<std::mutex> g(lock);
    auto src = colls.find(src_sid), dst = colls.find(dst_sid);
    std::vector<Node*> nodes;
    if (src == colls.end() || dst == colls.end())
        return setErr(RECERR::API_PARAMETER_ERR, "no such settings collection");
    if (RECERR_T rc = reached(sett, whole_subtree, nodes))
        return rc;
    for (Node* m : nodes)
    {
        auto v = src->second.find(m);
        if (v != src->second.end())
            dst->second[m] = v->second;
        else
            dst->second.erase(m);
    }
    return ok();
}

// ---- the tree ----

RECAPI RECERR_T kRecSettingGetHandle(void* root_of_query, const char* symb_name, void** ret_handle, BOOL32* has_setting)
{
    std::lock_guard<std::mutex> g(lock);
    if (ret_handle)
        *ret_handle = nullptr;
    if (has_setting)
        *has_setting = 0;
    Node* r = nodeOf(root_of_query);
    if (!r || !ret_handle)
        return setErr(RECERR::API_PARAMETER_ERR, "bad handle");
    Node* n = find(r, symb_name ? symb_name : "");
    if (!n)
        return setErr(RECERR::STSMN_NOSETTING_ERR, (std::string("no setting named ") + symb_name).c_str());
    *ret_handle = n;
    if (has_setting)
        *has_setting = n->has;
    return ok();
}

RECAPI RECERR_T kRecSettingGetNextChild(void* the_parent, void* prev_child, void** the_child)
{
    std::lock_guard<std::mutex> g(lock);
    Node* p = nodeOf(the_parent);
    if (!p || !the_child)
        return setErr(RECERR::API_PARAMETER_ERR, "bad handle");
    auto& cs = p->children;
    auto it = prev_child ? std::find(cs.begin(), cs.end(), (Node*)prev_child) : cs.begin();
    if (prev_child && it == cs.end())
        return setErr(RECERR::API_PARAMETER_ERR, "not a child of that node");
    if (prev_child)
        ++it;
    *the_child = it == cs.end() ? nullptr : *it;
    return ok();
}

namespace
{
    // Hands back one property of a node (the root for handle 0); with setting, only of a setting.
    template <typename T, typename F>
    RECERR_T property(void* h, bool setting, T* out, F get)
    {
        std::lock_guard<std::mutex> g(lock);
        Node* n = nodeOf(h);
        Collection* c;
        if (setting)
            if (RECERR_T rc = lookup(-1, h, K_NONE, n, c))
                return rc;
        if (!n || !out)
            return setErr(RECERR::API_PARAMETER_ERR, "bad handle or no place for the answer");
        *out = get(n);
        return ok();
    }
}

RECAPI RECERR_T kRecSettingGetName(void* node, const char** pName)
{
    return property(node, false, pName, [](Node* n) { return n->name.c_str(); });
}

RECAPI RECERR_T kRecSettingGetType(void* sett, int32_t* type)
{
    return property(sett, false, type, [](Node* n) { return n->has ? n->type : STSTYPES::STS_NONE; });
}

RECAPI RECERR_T kRecSettingHasSetting(void* sett, BOOL32* has_setting)
{
    return property(sett, false, has_setting, [](Node* n) { return (BOOL32)n->has; });
}

RECAPI RECERR_T kRecSettingIsFlagSet(void* sett, int32_t which_flags, BOOL32* is_set)
{
    return property(sett, true, is_set, [=](Node* n) { return (BOOL32)(which_flags && (n->flags & which_flags) == which_flags); });
}

RECAPI RECERR_T kRecSettingGetNumberOfEnumElements(void* sett, int32_t* count)
{
    return property(sett, true, count, [](Node* n) { return (int32_t)n->enums.size(); });
}

RECAPI RECERR_T kRecSettingGetEnumElement(void* sett, int32_t index, const char** str_value, int32_t* int_value)
{
    std::lock_guard<std::mutex> g(lock);
    Node* n;
    Collection* c;
    if (RECERR_T rc = lookup(-1, sett, K_NONE, n, c))
        return rc;
    if (index < 0 || index >= (int32_t)n->enums.size())
        return setErr(RECERR::API_INDEX_ERR, "enum element index out of range");
    if (str_value)
        *str_value = n->enums[index].first.c_str();
    if (int_value)
        *int_value = n->enums[index].second;
    return ok();
}

RECAPI RECERR_T kRecSettingGetSizeOfArray(void* sett, int32_t* size)
{
    std::lock_guard<std::mutex> g(lock);
    Node* n;
    Collection* c;
    if (RECERR_T rc = lookup(-1, sett, K_NONE, n, c))
        return rc;
    if (kindOf(n->type) != K_INTARRAY && kindOf(n->type) != K_DOUBLEARRAY)
        return setErr(RECERR::STSMN_PARAMETER_ERR, ("not an array setting: " + n->name).c_str());
    if (!size)
        return setErr(RECERR::API_PARAMETER_ERR, "no place for the size");
    *size = sizeOf(n);
    return ok();
}

RECAPI RECERR_T kRecSettingGetSymbolic(int32_t sid, void* sett, char* value, uint32_t* length)
{
    std::lock_guard<std::mutex> g(lock);
    Node* n;
    Collection* c;
    if (RECERR_T rc = lookup(sid, sett, K_NONE, n, c))
        return rc;
    std::string t = valueText(n, valueIn(*c, n));
    if (!length || !value || *length < t.size() + 1)
    {
        if (length)
            *length = (uint32_t)t.size() + 1;
        return setErr(RECERR::STSMN_PARAMETER_ERR, "the buffer is too small for the value");
    }
    memcpy(value, t.c_str(), t.size() + 1);
    return ok();
}

RECAPI RECERR_T kRecSettingClone(void* sett, const char* new_name)
{
    void* made;
    Value def;
    std::vector<SEnumTypeElement> elements;
    int32_t type, flags;
    Node* n;
    {
        std::lock_guard<std::mutex> g(lock);
        Collection* c;
        if (RECERR_T rc = lookup(-1, sett, K_NONE, n, c))
            return rc;
        def = n->def;
        type = n->type;
        flags = n->flags;
        for (const auto& e : n->enums)
            elements.push_back({e.first.c_str(), e.second});
        elements.push_back({nullptr, 0});
    }
    if (RECERR_T rc = create(&made, nullptr, new_name, type, flags, def, elements.data()))
        return rc;
    std::lock_guard<std::mutex> g(lock);
    Node* m = (Node*)made;
    m->origin = n;
    for (auto& c : colls)
        if (c.second.count(n))
            c.second[m] = c.second[n];
    return ok();
}

RECAPI RECERR_T kRecSettingGetCloneOrigin(void* clone, void** origin)
{
    std::lock_guard<std::mutex> g(lock);
    Node* n = nodeOf(clone);
    if (!n || !origin)
        return setErr(RECERR::API_PARAMETER_ERR, "bad handle");
    if (!n->origin || !live.count(n->origin))
        return setErr(RECERR::STSMN_PARAMETER_ERR, ("not a clone of a live setting: " + n->name).c_str());
    *origin = n->origin;
    return ok();
}

namespace
{
    // Takes nodes out of the tree: their values go, the nodes stay allocated but dead.
    void unlink(Node* n)
    {
        std::vector<Node*> nodes;
        subtree(n, nodes);
        for (Node* m : nodes)
        {
            live.erase(m);
            for (auto& c : colls)
                c.second.erase(m);
        }
        auto& cs = n->parent->children;
        cs.erase(std::find(cs.begin(), cs.end(), n));
    }
}

RECAPI RECERR_T kRecSettingDelete(void* sett)
{
    std::lock_guard<std::mutex> g(lock);
    Node* n;
    Collection* c;
    if (RECERR_T rc = lookup(-1, sett, K_NONE, n, c))
        return rc;
    if (n->children.empty())
        unlink(n);
    else
    {
        n->has = false;
        for (auto& col : colls)
            col.second.erase(n);
    }
    return ok();
}

RECAPI RECERR_T kRecSettingDeleteSubtree(void* sett)
{
    std::lock_guard<std::mutex> g(lock);
    Node* n = nodeOf(sett);
    if (!sett || !n)
        return setErr(RECERR::API_PARAMETER_ERR, "bad handle, or the root");
    unlink(n);
    return ok();
}

// ---- creating settings ----

RECAPI RECERR_T kRecSettingCreateInt(void** created_setting, int32_t type, void* root_of_creation, const char* symb_name,
                                     int32_t flags, int32_t def_value, const SEnumTypeElement* enum_elements)
{
    if (kindOf(type) != K_INT)
        return setErr(RECERR::API_PARAMETER_ERR, "not an int, bool or enum type");
    Value def;
    def.i.push_back(def_value);
    return create(created_setting, root_of_creation, symb_name, type, flags, def, enum_elements);
}

RECAPI RECERR_T kRecSettingCreateIntArray(void** created_setting, int32_t type, void* root_of_creation, const char* symb_name,
                                          int32_t size, int32_t flags, const int32_t* def_values, const SEnumTypeElement* enum_elements)
{
    if (kindOf(type) != K_INTARRAY || size < 0)
        return setErr(RECERR::API_PARAMETER_ERR, "not an int array type, or a negative size");
    Value def;
    def.i.assign(size, 0);
    if (def_values)
        def.i.assign(def_values, def_values + size);
    return create(created_setting, root_of_creation, symb_name, type, flags, def, enum_elements);
}

RECAPI RECERR_T kRecSettingCreateDoubleArray(void** created_setting, void* root_of_creation, const char* symb_name,
                                             int32_t size, int32_t flags, const double* def_value)
{
    if (size < 0)
        return setErr(RECERR::API_PARAMETER_ERR, "negative size");
    Value def;
    def.d.assign(size, 0.0);
    if (def_value)
        def.d.assign(def_value, def_value + size);
    return create(created_setting, root_of_creation, symb_name, STSTYPES::STS_ARRAY_DOUBLE, flags, def, nullptr);
}

RECAPI RECERR_T kRecSettingCreateDouble(void** created_setting, void* root_of_creation, const char* symb_name,
                                        int32_t flags, double def_value)
{
    Value def;
    def.d.push_back(def_value);
    return create(created_setting, root_of_creation, symb_name, STSTYPES::STS_DOUBLE, flags, def, nullptr);
}

RECAPI RECERR_T kRecSettingCreateString(void** created_setting, void* root_of_creation, const char* symb_name,
                                        int32_t flags, const char* def_value)
{
    Value def;
    def.s = def_value ? def_value : "";
    return create(created_setting, root_of_creation, symb_name, STSTYPES::STS_STRING, flags, def, nullptr);
}

RECAPI RECERR_T kRecSettingCreateUString(void** created_setting, void* root_of_creation, const char* symb_name,
                                         int32_t flags, const char16_t* def_value)
{
    Value def;
    def.s = toU8(def_value ? def_value : u"");
    return create(created_setting, root_of_creation, symb_name, STSTYPES::STS_USTRING, flags, def, nullptr);
}

// ---- values ----

RECAPI RECERR_T kRecSettingGetInt(int32_t sid, void* sett, int32_t* value) { return getAt(sid, sett, K_INT, 0, value); }
RECAPI RECERR_T kRecSettingSetInt(int32_t sid, void* sett, int32_t value) { return setAt(sid, sett, K_INT, 0, value); }
RECAPI RECERR_T kRecSettingGetIntDefault(void* sett, int32_t* value) { return getAt(-1, sett, K_INT, 0, value); }
RECAPI RECERR_T kRecSettingGetDouble(int32_t sid, void* sett, double* value) { return getAt(sid, sett, K_DOUBLE, 0, value); }
RECAPI RECERR_T kRecSettingSetDouble(int32_t sid, void* sett, double value) { return setAt(sid, sett, K_DOUBLE, 0, value); }
RECAPI RECERR_T kRecSettingGetDoubleDefault(void* sett, double* value) { return getAt(-1, sett, K_DOUBLE, 0, value); }

RECAPI RECERR_T kRecSettingGetIntArrayAt(int32_t sid, void* sett, int32_t index, int32_t* value) { return getAt(sid, sett, K_INTARRAY, index, value); }
RECAPI RECERR_T kRecSettingSetIntArrayAt(int32_t sid, void* sett, int32_t index, int32_t value) { return setAt(sid, sett, K_INTARRAY, index, value); }
RECAPI RECERR_T kRecSettingGetIntArrayDefaultAt(void* sett, int32_t index, int32_t* value) { return getAt(-1, sett, K_INTARRAY, index, value); }
RECAPI RECERR_T kRecSettingGetDoubleArrayAt(int32_t sid, void* sett, int32_t index, double* value) { return getAt(sid, sett, K_DOUBLEARRAY, index, value); }
RECAPI RECERR_T kRecSettingSetDoubleArrayAt(int32_t sid, void* sett, int32_t index, double value) { return setAt(sid, sett, K_DOUBLEARRAY, index, value); }
RECAPI RECERR_T kRecSettingGetDoubleArrayDefaultAt(void* sett, int32_t index, double* value) { return getAt(-1, sett, K_DOUBLEARRAY, index, value); }
RECAPI RECERR_T kRecSettingGetIntArray(int32_t sid, void* sett, int32_t** value) { return getArray(sid, sett, K_INTARRAY, value, retInts); }
RECAPI RECERR_T kRecSettingGetIntArrayDefault(void* sett, int32_t** value) { return getArray(-1, sett, K_INTARRAY, value, retInts); }
RECAPI RECERR_T kRecSettingSetIntArray(int32_t sid, void* sett, const int32_t* value) { return setArray(sid, sett, K_INTARRAY, value); }
RECAPI RECERR_T kRecSettingGetDoubleArray(int32_t sid, void* sett, double** value) { return getArray(sid, sett, K_DOUBLEARRAY, value, retDoubles); }
RECAPI RECERR_T kRecSettingGetDoubleArrayDefault(void* sett, double** value) { return getArray(-1, sett, K_DOUBLEARRAY, value, retDoubles); }
RECAPI RECERR_T kRecSettingSetDoubleArray(int32_t sid, void* sett, const double* value) { return setArray(sid, sett, K_DOUBLEARRAY, value); }

RECAPI RECERR_T kRecSettingSetArrayToDefaultAt(int32_t sid, void* sett, int32_t index)
{
    std::lock_guard<std::mutex> g(lock);
    Node* n;
    Collection* c;
    if (RECERR_T rc = lookup(sid, sett, K_NONE, n, c))
        return rc;
    Kind kind = kindOf(n->type);
    if (kind != K_INTARRAY && kind != K_DOUBLEARRAY)
        return setErr(RECERR::STSMN_PARAMETER_ERR, ("not an array setting: " + n->name).c_str());
    if (index < 0 || index >= sizeOf(n))
        return setErr(RECERR::API_INDEX_ERR, "array index out of range");
    Value v = valueIn(*c, n);
    if (kind == K_INTARRAY)
        v.i[index] = n->def.i[index];
    else
        v.d[index] = n->def.d[index];
    (*c)[n] = v;
    return ok();
}

RECAPI RECERR_T kRecSettingGetString(int32_t sid, void* sett, const char** value) { return getString(sid, sett, value, nullptr); }
RECAPI RECERR_T kRecSettingGetUString(int32_t sid, void* sett, const char16_t** value) { return getString(sid, sett, nullptr, value); }
RECAPI RECERR_T kRecSettingGetStringDefault(void* sett, const char** value) { return getString(-1, sett, value, nullptr); }
RECAPI RECERR_T kRecSettingGetUStringDefault(void* sett, const char16_t** value) { return getString(-1, sett, nullptr, value); }
RECAPI RECERR_T kRecSettingSetString(int32_t sid, void* sett, const char* value) { return setString(sid, sett, value ? value : ""); }
RECAPI RECERR_T kRecSettingSetUString(int32_t sid, void* sett, const char16_t* value) { return setString(sid, sett, toU8(value ? value : u"")); }

RECAPI RECERR_T kRecGetStringSettingW(int32_t sid, const char16_t* setting, char16_t** pValue)
{
    std::lock_guard<std::mutex> g(lock);
    if (pValue)
        *pValue = nullptr;
    Node* n = root ? find(root, toU8(setting ? setting : u"")) : nullptr;
    if (!n || !n->has)
        return setErr(RECERR::STSMN_NOSETTING_ERR, ("no setting named " + toU8(setting ? setting : u"")).c_str());
    Collection* c;
    if (RECERR_T rc = lookup(sid, n, K_NONE, n, c))
        return rc;
    if (!pValue)
        return setErr(RECERR::API_PARAMETER_ERR, "no place for the value");
    *pValue = recDupU16(toU16(valueText(n, valueIn(*c, n))));
    return ok();
}

// ---- settings files ----

RECAPI RECERR_T kRecSettingSave(int32_t sid, void* sett, const char* filename, BOOL32 save_all, BOOL32 append)
{
    std::lock_guard<std::mutex> g(lock);
    Node* n = nodeOf(sett);
    auto it = colls.find(sid);
    if (!n || it == colls.end() || !filename)
        return setErr(RECERR::API_PARAMETER_ERR, "bad handle, settings collection or file name");
    std::vector<uint8_t> had;
    std::string text;
    if (!append || !fileRead(filename, had) || had.empty())
        text = "# settings of the engine stand-in, UTF-8: one \"dotted.name=value\" line each\n";
    std::vector<Node*> nodes;
    subtree(n, nodes);
    for (Node* m : nodes)
    {
        if (!m->has || (m->flags & STSFLAGS::STSF_NOSAVE))
            continue;
        const Value& v = valueIn(it->second, m);
        if (save_all || !(v == m->def))
            text += m->name + "=" + escape(valueText(m, v)) + "\n";
    }
    if (!fileWrite(filename, std::vector<uint8_t>(text.begin(), text.end()), append != 0))
        return setErr(RECERR::IMF_FILE_ERR, (std::string("cannot write ") + filename).c_str());
    return ok();
}

RECAPI RECERR_T kRecSettingLoad(int32_t sid, const char* filename)
{
    std::lock_guard<std::mutex> g(lock);
    auto it = colls.find(sid);
    if (it == colls.end() || !filename)
        return setErr(RECERR::API_PARAMETER_ERR, "bad settings collection or file name");
    std::vector<uint8_t> data;
    if (!fileRead(filename, data))
        return setErr(RECERR::IMF_FILE_ERR, (std::string("cannot read ") + filename).c_str());
    std::string text(data.begin(), data.end());
    Collection loaded = it->second;
    for (std::string line : split(text, '\n'))
    {
        if (!line.empty() && line.back() == '\r')
            line.pop_back();
        if (line.empty() || line[0] == '#')
            continue;
        size_t eq = line.find('=');
        if (eq == std::string::npos)
            return setErr(RECERR::IMF_FORMAT_ERR, ("not a setting line: " + line).c_str());
        Node* n = find(root, line.substr(0, eq));
        Value v;
        if (!n || !n->has || (n->flags & STSFLAGS::STSF_READONLY))
            continue;
        if (!parseValue(n, unescape(line.substr(eq + 1)), v) || v.i.size() != n->def.i.size() || v.d.size() != n->def.d.size())
            return setErr(RECERR::IMF_FORMAT_ERR, ("not a value of the setting: " + line).c_str());
        loaded[n] = v;
    }
    it->second = loaded;
    return ok();
}
