// zones.cpp - stand-in of the recognition engine, not the engine.
// Zones, table cells, comb cells and form templates of a page. It matches no form by its pixels;
// it applies these plain rules:
// - A user zone is a set of rectangles. kRecInsertZone starts it from rectBBox, kRecAddZoneRect
//   adds one, kRecSubZoneRect cuts one out (each rectangle it cuts falls into up to four pieces),
//   kRecSetZoneLayout replaces them all; kRecUpdateZone takes the new fields, and a new rectBBox
//   replaces the rectangles by that one. rectBBox is the bounding box of the rectangles. The node
//   points are the outline of their union: clockwise from its top-left corner, one closed loop
//   after another, only the corners. Rectangles exclude their right and bottom edges; zones stand
//   in the same coordinates on every image index.
// - OCR zones are made by recognition (stubs/recog.cpp): one per user zone, or one covering the
//   page. They are read and updated here as user zones are.
// - A zone's or cell's letters are the page's letters whose centre lies in it; its text is their
//   codes in order. A letter counts as rejected as the statistics count it (isRejected), with the
//   rejected symbol of collection 0 (the calls here name no collection).
// - Anchors: kRecUpdateAnchorZone gives the zone the letters inside the rectangle: their text
//   becomes the anchor text and their bounding box the zone. The drift of an anchor is the top-left
//   corner of the first run of page letters that spells its text, less the zone's own top-left
//   corner; a zone that is no anchor drifts by the mean drift of its referenced anchors.
// - Table cells (on a WT_TABLE zone) form a grid: its column lines are the cells' distinct left and
//   right edges, its row lines their distinct top and bottom edges; the splitters are the inner
//   lines. Cells are kept in reading order (top, then left). A cell's name is the letter of its
//   first column and the number of its first row (A1, B1, ..., AA1). Splitting cuts the one cell
//   that the line (at Position.x when vertical, Position.y when not, across pRect) crosses;
//   merging joins the cells inside pRect when they fill a rectangle that no other cell touches.
//   The line width, style and colour of kRecSplitCells would only draw a line outside the cells,
//   which the stand-in refuses; its new cells keep the cut cell's lines.
// - Comb cells are kept as given; their nLetters is the count of letters inside each one.
// - FTE and form recognition state: a template zone marked `verified` has the user state
//   "verified" (1); kRecClearUserZoneFTEState sets a user zone, and the OCR zone made from it,
//   back to FTE_ZONE_OK. An OCR zone is matched when its user state is "verified", else when its
//   text fits its regular expression (std::regex, the whole text), else, having none, when it
//   holds text. Its confidence is the share of its letters not rejected (0 to 100), its count of
//   modified characters the rejected ones, and its data rule name is its regular expression (none
//   without one).
//
// Form template library: a UTF-8 text file, one item a line as `keyword value`; blank lines and
// lines starting with '#' are skipped. An unknown keyword, a line before the first template or a
// bad number is a format error.
//   template NAME            starts a template; NAME (the rest of the line) is its full name
//   path FORMPATH            the form file the template was made from
//   page N                   its page in that form
//   size W H                 its image size in pixels
//   zone NAME L T R B        starts a zone of the template: its name and rectangle
//   field NAME               the zone's form field name
//   anchor TEXT              the zone's anchor text (the zone is an anchor)
//   regexp EXPR              the zone's regular expression
//   refs I ...               the zone's reference anchors: 1, 2 or 4 other zones of the template
//   attr KEY=VALUE           an attribute of the zone above, or of the template before any zone
//   verified                 the zone's user state: its text was checked by the template's user
// Finding a template for a page takes, among the given templates of the form path and pages
// asked for (all when null or -1), the one whose image size is nearest the page's (the least
// |dW| + |dH|); its confidence is 100 - 100 * (|dW| + |dH|) / (W + H) of the page, at least 0. It
// puts the template's zones (with their names, fields, attributes, anchors, expressions and
// referenced anchors), its name and attributes on the page in place of the user zones. The
// collection lists every candidate, nearest first; a match's page count is the number of given
// templates of its form path, and the collection's info text is one line per match:
// `NAME|FORMPATH|PAGE|CONFIDENCE`.
#include "recapi.h"

#include <algorithm>
#include <memory>
#include <regex>
#include <set>
#include <sstream>

namespace
{
    std::mutex lock;

    // The user state of a zone whose text the user has checked (no FTE_ZONE_STATE member names it).
    constexpr int32_t FTE_ZONE_USER_VERIFIED = 1;

    struct FormTemplate
    {
        std::u16string name, path;
        int32_t page = 0, w = 0, h = 0;
        std::vector<std::pair<std::u16string, std::u16string>> attrs;
        std::vector<Zone> zones;
    };
    std::set<FormTemplate*> templates;

    struct Match
    {
        std::u16string name, path;
        int32_t page, pageCount, confidence;
    };
    std::vector<std::unique_ptr<std::vector<Match>>> collections;

    thread_local std::u16string cellName;

    bool validRect(const RECT& r) { return r.left < r.right && r.top < r.bottom; }

    bool intersects(const RECT& a, const RECT& b)
    {
        return a.left < b.right && b.left < a.right && a.top < b.bottom && b.top < a.bottom;
    }

    RECT boundingBox(const std::vector<RECT>& rects)
    {
        RECT b = rects.empty() ? RECT{} : rects[0];
        for (const RECT& r : rects)
            b = {std::min(b.left, r.left), std::min(b.top, r.top), std::max(b.right, r.right), std::max(b.bottom, r.bottom)};
        return b;
    }

    // The zone at index n of the page's user or OCR zones; on failure rc holds the error.
    Zone* zoneAt(void* hPage, int32_t n, bool ocr, RECERR_T& rc)
    {
        if (!isPage(hPage))
        {
            rc = setErr(RECERR::API_PARAMETER_ERR, "not a page handle");
            return nullptr;
        }
        std::vector<Zone>& v = ocr ? ((Page*)hPage)->ocrZones : ((Page*)hPage)->zones;
        if (n < 0 || n >= (int32_t)v.size())
        {
            rc = setErr(RECERR::API_INDEX_ERR, "no zone at this index");
            return nullptr;
        }
        return &v[n];
    }

    // The indexes of the page's letters whose centre lies in one of the rectangles.
    std::vector<size_t> lettersIn(const Page* p, const std::vector<RECT>& rects)
    {
        std::vector<size_t> r;
        for (size_t i = 0; i < p->letters.size(); ++i)
        {
            const LETTER& l = p->letters[i];
            int32_t x = l.left + l.width / 2, y = l.top + l.height / 2;
            for (const RECT& b : rects)
                if (x >= b.left && x < b.right && y >= b.top && y < b.bottom)
                {
                    r.push_back(i);
                    break;
                }
        }
        return r;
    }

    std::u16string textOf(const Page* p, const std::vector<size_t>& letters)
    {
        std::u16string s;
        for (size_t i : letters)
            s += p->letters[i].code;
        return s;
    }

    RECT letterBox(const Page* p, const std::vector<size_t>& letters)
    {
        std::vector<RECT> boxes;
        for (size_t i : letters)
        {
            const LETTER& l = p->letters[i];
            boxes.push_back({l.left, l.top, l.left + l.width, l.top + l.height});
        }
        return boundingBox(boxes);
    }

    void setRects(Zone& z, std::vector<RECT> rects)
    {
        z.rects = std::move(rects);
        z.z.rectBBox = boundingBox(z.rects);
    }

    RECERR_T getInfo(void* hPage, _ZONE* pZone, int32_t nZone, bool ocr)
    {
        std::lock_guard<std::mutex> g(lock);
        RECERR_T rc;
        Zone* z = zoneAt(hPage, nZone, ocr, rc);
        if (!z)
            return rc;
        if (!pZone)
            return setErr(RECERR::API_PARAMETER_ERR, "no place for the zone");
        *pZone = z->z;
        return ok();
    }

    RECERR_T updateZone(void* hPage, const _ZONE* pZone, int32_t nZone, bool ocr)
    {
        std::lock_guard<std::mutex> g(lock);
        RECERR_T rc;
        Zone* z = zoneAt(hPage, nZone, ocr, rc);
        if (!z)
            return rc;
        if (!pZone || !validRect(pZone->rectBBox))
            return setErr(RECERR::API_PARAMETER_ERR, "no zone or an empty rectangle");
        RECT old = z->z.rectBBox;
        z->z = *pZone;
        if (memcmp(&old, &pZone->rectBBox, sizeof(RECT)) != 0)
            setRects(*z, {pZone->rectBBox});
        else
            z->z.rectBBox = old;
        return ok();
    }

    RECERR_T getLayout(void* hPage, RECT** ppRects, int32_t* pnRects, int32_t nZone, bool ocr)
    {
        std::lock_guard<std::mutex> g(lock);
        if (ppRects)
            *ppRects = (RECT*)recAlloc(0);
        if (pnRects)
            *pnRects = 0;
        RECERR_T rc;
        Zone* z = zoneAt(hPage, nZone, ocr, rc);
        if (!z)
            return rc;
        if (!ppRects || !pnRects)
            return setErr(RECERR::API_PARAMETER_ERR, "no place for the rectangles");
        free(*ppRects);
        *ppRects = (RECT*)recAlloc(z->rects.size() * sizeof(RECT));
        std::copy(z->rects.begin(), z->rects.end(), *ppRects);
        *pnRects = (int32_t)z->rects.size();
        return ok();
    }

    // The outline of the union of the rectangles, on the grid of their distinct edges.
    std::vector<POINT> outline(const std::vector<RECT>& rects)
    {
        std::vector<int32_t> xs, ys;
        for (const RECT& r : rects)
            xs.insert(xs.end(), {r.left, r.right}), ys.insert(ys.end(), {r.top, r.bottom});
        std::sort(xs.begin(), xs.end());
        std::sort(ys.begin(), ys.end());
        xs.erase(std::unique(xs.begin(), xs.end()), xs.end());
        ys.erase(std::unique(ys.begin(), ys.end()), ys.end());
        auto filled = [&](int i, int j) {
            if (i < 0 || j < 0 || i + 1 >= (int)xs.size() || j + 1 >= (int)ys.size())
                return false;
            for (const RECT& r : rects)
                if (xs[i] >= r.left && xs[i + 1] <= r.right && ys[j] >= r.top && ys[j + 1] <= r.bottom)
                    return true;
            return false;
        };
        // Edges with the inside on their right (clockwise with y pointing down), keyed by start.
        std::multimap<std::pair<int32_t, int32_t>, POINT> edges;
        for (int i = 0; i + 1 < (int)xs.size(); ++i)
            for (int j = 0; j + 1 < (int)ys.size(); ++j)
            {
                if (!filled(i, j))
                    continue;
                int32_t l = xs[i], r = xs[i + 1], t = ys[j], b = ys[j + 1];
                if (!filled(i, j - 1))
                    edges.insert({{t, l}, {r, t}});
                if (!filled(i + 1, j))
                    edges.insert({{t, r}, {r, b}});
                if (!filled(i, j + 1))
                    edges.insert({{b, r}, {l, b}});
                if (!filled(i - 1, j))
                    edges.insert({{b, l}, {l, t}});
            }
        std::vector<POINT> points;
        while (!edges.empty())
        {
            // The first edge starts at the loop's top-left corner, which is always a corner.
            auto e = edges.begin();
            POINT start = {e->first.second, e->first.first}, at = start;
            std::vector<POINT> loop;
            do
            {
                loop.push_back(at);
                at = e->second;
                edges.erase(e);
                e = edges.find({at.y, at.x});
            } while ((at.x != start.x || at.y != start.y) && e != edges.end());
            // Only the corners: a point in line with both its neighbours is dropped.
            for (size_t k = 0; k < loop.size(); ++k)
            {
                const POINT& a = loop[(k + loop.size() - 1) % loop.size()], &b = loop[k], &c = loop[(k + 1) % loop.size()];
                if (!((a.x == b.x && b.x == c.x) || (a.y == b.y && b.y == c.y)))
                    points.push_back(b);
            }
        }
        return points;
    }

    RECERR_T getNodes(void* hPage, POINT** ppPoints, int32_t* pnPoints, int32_t nZone, bool ocr)
    {
        std::lock_guard<std::mutex> g(lock);
        if (ppPoints)
            *ppPoints = (POINT*)recAlloc(0);
        if (pnPoints)
            *pnPoints = 0;
        RECERR_T rc;
        Zone* z = zoneAt(hPage, nZone, ocr, rc);
        if (!z)
            return rc;
        if (!ppPoints || !pnPoints)
            return setErr(RECERR::API_PARAMETER_ERR, "no place for the points");
        std::vector<POINT> pts = outline(z->rects);
        free(*ppPoints);
        *ppPoints = (POINT*)recAlloc(pts.size() * sizeof(POINT));
        std::copy(pts.begin(), pts.end(), *ppPoints);
        *pnPoints = (int32_t)pts.size();
        return ok();
    }

    // A string field of a zone, allocated for the caller.
    RECERR_T getString(void* hPage, int32_t nZone, bool ocr, std::u16string Zone::*field, char16_t** out)
    {
        std::lock_guard<std::mutex> g(lock);
        if (out)
            *out = nullptr;
        RECERR_T rc;
        Zone* z = zoneAt(hPage, nZone, ocr, rc);
        if (!z)
            return rc;
        if (!out)
            return setErr(RECERR::API_PARAMETER_ERR, "no place for the string");
        *out = recDupU16(z->*field);
        return ok();
    }

    typedef std::vector<std::pair<std::u16string, std::u16string>> Attrs;

    RECERR_T getAttr(const Attrs& attrs, const char16_t* key, char16_t** pValue)
    {
        if (!key || !pValue)
            return setErr(RECERR::API_PARAMETER_ERR, "no key or no place for the value");
        for (const auto& a : attrs)
            if (a.first == key)
            {
                *pValue = recDupU16(a.second);
                return ok();
            }
        return setErr(RECERR::API_PARAMETER_ERR, "no attribute of this key");
    }

    // The attribute after prevkey (the first for a null or empty prevkey).
    RECERR_T nextAttr(const Attrs& attrs, const char16_t* prevkey, char16_t** pKey, char16_t** pValue)
    {
        if (!pKey || !pValue)
            return setErr(RECERR::API_PARAMETER_ERR, "no place for the key or value");
        size_t i = 0;
        if (prevkey && *prevkey)
        {
            while (i < attrs.size() && attrs[i].first != prevkey)
                ++i;
            if (i++ == attrs.size())
                return setErr(RECERR::API_PARAMETER_ERR, "no attribute of the previous key");
        }
        if (i >= attrs.size())
            return setErr(RECERR::API_NOMORE_WARN, "no more attributes");
        *pKey = recDupU16(attrs[i].first);
        *pValue = recDupU16(attrs[i].second);
        return ok();
    }

    RECERR_T zoneAttr(void* hPage, int32_t nZone, bool ocr, const char16_t* key, char16_t** pValue)
    {
        std::lock_guard<std::mutex> g(lock);
        if (pValue)
            *pValue = nullptr;
        RECERR_T rc;
        Zone* z = zoneAt(hPage, nZone, ocr, rc);
        return z ? getAttr(z->attrs, key, pValue) : rc;
    }

    RECERR_T nextZoneAttr(void* hPage, int32_t nZone, bool ocr, const char16_t* prevkey, char16_t** pKey, char16_t** pValue)
    {
        std::lock_guard<std::mutex> g(lock);
        if (pKey)
            *pKey = nullptr;
        if (pValue)
            *pValue = nullptr;
        RECERR_T rc;
        Zone* z = zoneAt(hPage, nZone, ocr, rc);
        return z ? nextAttr(z->attrs, prevkey, pKey, pValue) : rc;
    }

    // Drift of user zone n of the page into d; an error when it has neither anchor text nor
    // reference anchors, or its anchor text is not on the page.
    RECERR_T drift(Page* p, int32_t n, SIZE& d, int depth = 0)
    {
        if (n < 0 || n >= (int32_t)p->zones.size())
            return setErr(RECERR::API_INDEX_ERR, "a reference anchor is no zone of the page");
        Zone& z = p->zones[n];
        if (!z.anchorText.empty())
        {
            std::u16string all;
            for (const LETTER& l : p->letters)
                all += l.code;
            size_t at = all.find(z.anchorText);
            if (at == std::u16string::npos)
                return setErr(RECERR::API_ERROR_ERR, "the anchor text is not among the page's letters");
            std::vector<size_t> run;
            for (size_t i = at; i < at + z.anchorText.size(); ++i)
                run.push_back(i);
            RECT b = letterBox(p, run);
            d = {b.left - z.z.rectBBox.left, b.top - z.z.rectBBox.top};
            return ok();
        }
        if (z.refAnchors.empty() || depth > 0)
            return setErr(RECERR::API_PARAMETER_ERR, "the zone is no anchor and has no reference anchors");
        SIZE sum = {0, 0};
        for (int32_t a : z.refAnchors)
        {
            SIZE one;
            RECERR_T rc = drift(p, a, one, depth + 1);
            if (rc != RECERR::REC_OK)
                return rc;
            sum.cx += one.cx, sum.cy += one.cy;
        }
        d = {sum.cx / (int32_t)z.refAnchors.size(), sum.cy / (int32_t)z.refAnchors.size()};
        return ok();
    }

    // A count and array of cells (table or comb) that a caller hands in: none empty.
    template <class Cell> bool cellsOk(const Cell* cells, int32_t n)
    {
        if (n < 0 || (n > 0 && !cells))
            return false;
        for (int32_t i = 0; i < n; ++i)
            if (!validRect(cells[i].rectBBox))
                return false;
        return true;
    }

    // The table zone at xZone (user or OCR).
    Zone* tableAt(void* hPage, int32_t xZone, bool ocr, RECERR_T& rc)
    {
        Zone* z = zoneAt(hPage, xZone, ocr, rc);
        if (z && z->z.type != ZONETYPE::WT_TABLE)
        {
            rc = setErr(RECERR::API_PARAMETER_ERR, "not a table zone");
            return nullptr;
        }
        return z;
    }

    void sortCells(std::vector<CELL_INFO>& cells)
    {
        std::stable_sort(cells.begin(), cells.end(), [](const CELL_INFO& a, const CELL_INFO& b) {
            return a.rectBBox.top != b.rectBBox.top ? a.rectBBox.top < b.rectBBox.top : a.rectBBox.left < b.rectBBox.left;
        });
    }

    // The grid lines of the cells: the distinct left/right (vertical) or top/bottom edges.
    std::vector<int32_t> gridLines(const std::vector<CELL_INFO>& cells, bool vertical)
    {
        std::vector<int32_t> v;
        for (const CELL_INFO& c : cells)
            if (vertical)
                v.insert(v.end(), {c.rectBBox.left, c.rectBBox.right});
            else
                v.insert(v.end(), {c.rectBBox.top, c.rectBBox.bottom});
        std::sort(v.begin(), v.end());
        v.erase(std::unique(v.begin(), v.end()), v.end());
        return v;
    }

    RECERR_T getCell(void* hPage, int32_t xZone, int32_t cell, bool ocr, CELL_INFO* pCellInfo)
    {
        std::lock_guard<std::mutex> g(lock);
        RECERR_T rc;
        Zone* z = tableAt(hPage, xZone, ocr, rc);
        if (!z)
            return rc;
        if (cell < 0 || cell >= (int32_t)z->cells.size())
            return setErr(RECERR::API_INDEX_ERR, "no cell at this index");
        if (!pCellInfo)
            return setErr(RECERR::API_PARAMETER_ERR, "no place for the cell");
        *pCellInfo = z->cells[cell];
        return ok();
    }

    RECERR_T getCellName(void* hPage, int32_t xZone, int32_t cell, bool ocr, const char16_t** pName)
    {
        std::lock_guard<std::mutex> g(lock);
        if (pName)
            *pName = nullptr;
        RECERR_T rc;
        Zone* z = tableAt(hPage, xZone, ocr, rc);
        if (!z)
            return rc;
        if (cell < 0 || cell >= (int32_t)z->cells.size())
            return setErr(RECERR::API_INDEX_ERR, "no cell at this index");
        if (!pName)
            return setErr(RECERR::API_PARAMETER_ERR, "no place for the name");
        std::vector<int32_t> xs = gridLines(z->cells, true), ys = gridLines(z->cells, false);
        const RECT& r = z->cells[cell].rectBBox;
        int32_t col = (int32_t)(std::lower_bound(xs.begin(), xs.end(), r.left) - xs.begin()) + 1;
        int32_t row = (int32_t)(std::lower_bound(ys.begin(), ys.end(), r.top) - ys.begin()) + 1;
        cellName.clear();
        for (; col > 0; col = (col - 1) / 26)
            cellName.insert(cellName.begin(), (char16_t)(u'A' + (col - 1) % 26));
        cellName += toU16(std::to_string(row));
        *pName = cellName.c_str();
        return ok();
    }

    RECERR_T getSplitters(void* hPage, int32_t xZone, bool vertical, int32_t** pp, int32_t* pn)
    {
        std::lock_guard<std::mutex> g(lock);
        if (pp)
            *pp = nullptr;
        if (pn)
            *pn = 0;
        RECERR_T rc;
        Zone* z = tableAt(hPage, xZone, false, rc);
        if (!z)
            return rc;
        if (!pp || !pn)
            return setErr(RECERR::API_PARAMETER_ERR, "no place for the splitters");
        std::vector<int32_t> v = gridLines(z->cells, vertical);
        if (v.size() > 2)
        {
            *pp = (int32_t*)recAlloc((v.size() - 2) * sizeof(int32_t));
            std::copy(v.begin() + 1, v.end() - 1, *pp);
            *pn = (int32_t)v.size() - 2;
        }
        return ok();
    }

    // Parses a form template library; false on a line it cannot read.
    bool parseLibrary(const std::string& text, std::vector<FormTemplate>& out)
    {
        std::istringstream in(text);
        std::string line;
        while (std::getline(in, line))
        {
            if (!line.empty() && line.back() == '\r')
                line.pop_back();
            if (line.empty() || line[0] == '#')
                continue;
            size_t sp = line.find(' ');
            std::string key = line.substr(0, sp), value = sp == std::string::npos ? "" : line.substr(sp + 1);
            std::istringstream v(value);
            if (key == "template")
            {
                out.emplace_back();
                out.back().name = toU16(value);
                continue;
            }
            if (out.empty())
                return false;
            FormTemplate& t = out.back();
            Zone* z = t.zones.empty() ? nullptr : &t.zones.back();
            if (key == "path")
                t.path = toU16(value);
            else if (key == "page")
                v >> t.page;
            else if (key == "size")
                v >> t.w >> t.h;
            else if (key == "zone")
            {
                Zone nz;
                std::string name;
                RECT r;
                v >> name >> r.left >> r.top >> r.right >> r.bottom;
                if (!v || !validRect(r))
                    return false;
                nz.name = toU16(name);
                setRects(nz, {r});
                t.zones.push_back(nz);
            }
            else if (key == "attr" && value.find('=') != std::string::npos)
            {
                size_t eq = value.find('=');
                (z ? z->attrs : t.attrs).push_back({toU16(value.substr(0, eq)), toU16(value.substr(eq + 1))});
            }
            else if (z && key == "field")
                z->fieldName = toU16(value);
            else if (z && key == "anchor")
                z->anchorText = toU16(value);
            else if (z && key == "regexp")
                z->anchorRegExp = toU16(value);
            else if (z && key == "verified")
                z->fteState = FTE_ZONE_USER_VERIFIED;
            else if (z && key == "refs")
            {
                int32_t a;
                while (v >> a)
                    z->refAnchors.push_back(a);
                v.clear();
                v.setstate(std::ios::eofbit);
            }
            else
                return false;
            if (v.fail())
                return false;
        }
        // Reference anchors are 1, 2 or 4 other zones of the same template.
        for (const FormTemplate& t : out)
            for (size_t i = 0; i < t.zones.size(); ++i)
            {
                size_t n = t.zones[i].refAnchors.size();
                if (n == 3 || n > 4)
                    return false;
                for (int32_t a : t.zones[i].refAnchors)
                    if (a < 0 || a >= (int32_t)t.zones.size() || a == (int32_t)i)
                        return false;
            }
        return true;
    }

    const std::vector<Match>* collectionOf(void* h)
    {
        for (const auto& c : collections)
            if (c.get() == h)
                return c.get();
        return nullptr;
    }

    const Match* matchOf(void* h)
    {
        for (const auto& c : collections)
            for (const Match& m : *c)
                if (&m == h)
                    return &m;
        return nullptr;
    }
}

// ---- user and OCR zones ----

RECAPI RECERR_T kRecInsertZone(void* hPage, int32_t iiImg, const _ZONE* pZone, int32_t nZone)
{
    std::lock_guard<std::mutex> g(lock);
    if (!isPage(hPage) || !pZone || !validRect(pZone->rectBBox))
        return setErr(RECERR::API_PARAMETER_ERR, "not a page, no zone or an empty rectangle");
    std::vector<Zone>& zones = ((Page*)hPage)->zones;
    if (nZone < 0 || nZone > (int32_t)zones.size())
        return setErr(RECERR::API_INDEX_ERR, "a zone cannot be inserted at this index");
    Zone z;
    z.z = *pZone;
    setRects(z, {pZone->rectBBox});
    zones.insert(zones.begin() + nZone, z);
    return ok();
}

RECAPI RECERR_T kRecGetZoneInfo(void* hPage, int32_t iiImg, _ZONE* pZone, int32_t nZone)
{
    return getInfo(hPage, pZone, nZone, false);
}

RECAPI RECERR_T kRecGetOCRZoneInfo(void* hPage, int32_t iiImage, _ZONE* pZone, int32_t nZone)
{
    return getInfo(hPage, pZone, nZone, true);
}

RECAPI RECERR_T kRecUpdateZone(void* hPage, int32_t iiImg, const _ZONE* pZone, int32_t nZone)
{
    return updateZone(hPage, pZone, nZone, false);
}

RECAPI RECERR_T kRecUpdateOCRZone(void* hPage, int32_t iiImg, const _ZONE* pZone, int32_t nZone)
{
    return updateZone(hPage, pZone, nZone, true);
}

RECAPI RECERR_T kRecAddZoneRect(void* hPage, int32_t iiImg, const RECT* pRect, int32_t nZone)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc;
    Zone* z = zoneAt(hPage, nZone, false, rc);
    if (!z)
        return rc;
    if (!pRect || !validRect(*pRect))
        return setErr(RECERR::API_PARAMETER_ERR, "an empty rectangle");
    std::vector<RECT> rects = z->rects;
    rects.push_back(*pRect);
    setRects(*z, rects);
    return ok();
}

RECAPI RECERR_T kRecSubZoneRect(void* hPage, int32_t iiImg, const RECT* pRect, int32_t nZone)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc;
    Zone* z = zoneAt(hPage, nZone, false, rc);
    if (!z)
        return rc;
    if (!pRect || !validRect(*pRect))
        return setErr(RECERR::API_PARAMETER_ERR, "an empty rectangle");
    const RECT& s = *pRect;
    std::vector<RECT> rects;
    for (const RECT& r : z->rects)
    {
        if (!intersects(r, s))
        {
            rects.push_back(r);
            continue;
        }
        int32_t t = std::max(r.top, s.top), b = std::min(r.bottom, s.bottom);
        if (s.top > r.top)
            rects.push_back({r.left, r.top, r.right, s.top});
        if (s.bottom < r.bottom)
            rects.push_back({r.left, s.bottom, r.right, r.bottom});
        if (s.left > r.left)
            rects.push_back({r.left, t, s.left, b});
        if (s.right < r.right)
            rects.push_back({s.right, t, r.right, b});
    }
    if (rects.empty())
        return setErr(RECERR::API_PARAMETER_ERR, "the rectangle covers the whole zone");
    setRects(*z, rects);
    return ok();
}

RECAPI RECERR_T kRecSetZoneLayout(void* hPage, int32_t iiImg, const RECT* pRects, int32_t nRects, int32_t nZone)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc;
    Zone* z = zoneAt(hPage, nZone, false, rc);
    if (!z)
        return rc;
    if (!pRects || nRects <= 0)
        return setErr(RECERR::API_PARAMETER_ERR, "no rectangles");
    std::vector<RECT> rects(pRects, pRects + nRects);
    for (const RECT& r : rects)
        if (!validRect(r))
            return setErr(RECERR::API_PARAMETER_ERR, "an empty rectangle");
    setRects(*z, rects);
    return ok();
}

RECAPI RECERR_T kRecGetZoneLayout(void* hPage, int32_t iiImg, RECT** ppRects, int32_t* pnRects, int32_t nZone)
{
    return getLayout(hPage, ppRects, pnRects, nZone, false);
}

RECAPI RECERR_T kRecGetOCRZoneLayout(void* hPage, int32_t iiImg, RECT** ppRects, int32_t* pnRects, int32_t nZone)
{
    return getLayout(hPage, ppRects, pnRects, nZone, true);
}

RECAPI RECERR_T kRecGetZoneNodeArray(void* hPage, int32_t iiImg, POINT** ppPoints, int32_t* pnPoints, int32_t nZone)
{
    return getNodes(hPage, ppPoints, pnPoints, nZone, false);
}

RECAPI RECERR_T kRecGetOCRZoneNodeArray(void* hPage, int32_t iiImg, POINT** ppPoints, int32_t* pnPoints, int32_t nZone)
{
    return getNodes(hPage, ppPoints, pnPoints, nZone, true);
}

// ---- names, form field names and attributes ----

RECAPI RECERR_T kRecGetZoneNameW(void* hPage, int32_t nZone, char16_t** ppName)
{
    return getString(hPage, nZone, false, &Zone::name, ppName);
}

RECAPI RECERR_T kRecGetOCRZoneNameW(void* hPage, int32_t nZone, char16_t** ppName)
{
    return getString(hPage, nZone, true, &Zone::name, ppName);
}

RECAPI RECERR_T kRecGetZoneFormFieldName(void* hPage, int32_t nZone, char16_t** ppFormFieldName)
{
    return getString(hPage, nZone, false, &Zone::fieldName, ppFormFieldName);
}

RECAPI RECERR_T kRecGetOCRZoneFormFieldName(void* hPage, int32_t nZone, char16_t** ppFormFieldName)
{
    return getString(hPage, nZone, true, &Zone::fieldName, ppFormFieldName);
}

RECAPI RECERR_T kRecGetZoneAttributeW(void* hPage, int32_t nZone, const char16_t* key, char16_t** pValue)
{
    return zoneAttr(hPage, nZone, false, key, pValue);
}

RECAPI RECERR_T kRecGetOCRZoneAttributeW(void* hPage, int32_t nZone, const char16_t* key, char16_t** pValue)
{
    return zoneAttr(hPage, nZone, true, key, pValue);
}

RECAPI RECERR_T kRecGetNextZoneAttributeW(void* hPage, int32_t nZone, const char16_t* prevkey, char16_t** pKey, char16_t** pValue)
{
    return nextZoneAttr(hPage, nZone, false, prevkey, pKey, pValue);
}

RECAPI RECERR_T kRecGetNextOCRZoneAttributeW(void* hPage, int32_t nZone, const char16_t* prevkey, char16_t** pKey, char16_t** pValue)
{
    return nextZoneAttr(hPage, nZone, true, prevkey, pKey, pValue);
}

RECAPI RECERR_T kRecGetTemplateAttributeW(void* hPage, const char16_t* key, char16_t** pValue)
{
    std::lock_guard<std::mutex> g(lock);
    if (pValue)
        *pValue = nullptr;
    if (!isPage(hPage))
        return setErr(RECERR::API_PARAMETER_ERR, "not a page handle");
    return getAttr(((Page*)hPage)->templateAttrs, key, pValue);
}

RECAPI RECERR_T kRecGetNextTemplateAttributeW(void* hPage, const char16_t* prevkey, char16_t** pKey, char16_t** pValue)
{
    std::lock_guard<std::mutex> g(lock);
    if (pKey)
        *pKey = nullptr;
    if (pValue)
        *pValue = nullptr;
    if (!isPage(hPage))
        return setErr(RECERR::API_PARAMETER_ERR, "not a page handle");
    return nextAttr(((Page*)hPage)->templateAttrs, prevkey, pKey, pValue);
}

// ---- anchors ----

RECAPI RECERR_T kRecUpdateAnchorZone(int32_t sid, void* hPage, int32_t iiImg, const RECT* pRect, int32_t nZone)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc;
    Zone* z = zoneAt(hPage, nZone, false, rc);
    if (!z)
        return rc;
    if (!pRect || !validRect(*pRect))
        return setErr(RECERR::API_PARAMETER_ERR, "an empty rectangle");
    const Page* p = (Page*)hPage;
    std::vector<size_t> letters = lettersIn(p, {*pRect});
    if (letters.empty())
        return setErr(RECERR::API_PARAMETER_ERR, "no letters inside the rectangle");
    z->anchorText = textOf(p, letters);
    setRects(*z, {letterBox(p, letters)});
    return ok();
}

RECAPI RECERR_T kRecGetAnchorText(void* hPage, int32_t nZone, char16_t** pText)
{
    return getString(hPage, nZone, false, &Zone::anchorText, pText);
}

RECAPI RECERR_T kRecGetAnchorRegExp(void* hPage, int32_t nZone, char16_t** pRegExp)
{
    return getString(hPage, nZone, false, &Zone::anchorRegExp, pRegExp);
}

RECAPI RECERR_T kRecGetAnchorDrift(void* hPage, int32_t iiImg, int32_t nZone, SIZE* pDrift)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc;
    if (!zoneAt(hPage, nZone, false, rc))
        return rc;
    if (!pDrift)
        return setErr(RECERR::API_PARAMETER_ERR, "no place for the drift");
    *pDrift = {0, 0};
    return drift((Page*)hPage, nZone, *pDrift);
}

RECAPI RECERR_T kRecSetZoneRefAnchors(void* hPage, int32_t nZone, int32_t mode, const int32_t* refAnchors)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc;
    Zone* z = zoneAt(hPage, nZone, false, rc);
    if (!z)
        return rc;
    if (mode != REF_ANCHOR_MODE::REF_ANCHOR_0 && mode != REF_ANCHOR_MODE::REF_ANCHOR_1
        && mode != REF_ANCHOR_MODE::REF_ANCHOR_2 && mode != REF_ANCHOR_MODE::REF_ANCHOR_4)
        return setErr(RECERR::API_PARAMETER_ERR, "not a reference anchor mode");
    if (mode > 0 && !refAnchors)
        return setErr(RECERR::API_PARAMETER_ERR, "no reference anchors");
    int32_t n = (int32_t)((Page*)hPage)->zones.size();
    for (int32_t i = 0; i < mode; ++i)
        if (refAnchors[i] < 0 || refAnchors[i] >= n || refAnchors[i] == nZone)
            return setErr(RECERR::API_INDEX_ERR, "a reference anchor is not another zone of the page");
    z->refAnchors.assign(refAnchors, refAnchors + mode);
    return ok();
}

RECAPI RECERR_T kRecGetZoneRefAnchors(void* hPage, int32_t nZone, int32_t* mode, int32_t* refAnchors)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc;
    Zone* z = zoneAt(hPage, nZone, false, rc);
    if (!z)
        return rc;
    if (!mode || (!refAnchors && !z->refAnchors.empty()))
        return setErr(RECERR::API_PARAMETER_ERR, "no place for the reference anchors");
    *mode = (int32_t)z->refAnchors.size();
    std::copy(z->refAnchors.begin(), z->refAnchors.end(), refAnchors);
    return ok();
}

// ---- FTE and form recognition state ----

RECAPI RECERR_T kRecSetUserZoneFTEState(void* hPage, int32_t nZone, int32_t state)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc;
    Zone* z = zoneAt(hPage, nZone, false, rc);
    if (!z)
        return rc;
    if (state != FTE_ZONE_STATE::FTE_ZONE_OK && state != FTE_ZONE_USER_VERIFIED)
        return setErr(RECERR::API_PARAMETER_ERR, "not an FTE zone state");
    z->fteState = state;
    // OCR zone n was made from user zone n: it takes the user state too.
    Page* p = (Page*)hPage;
    if (p->ocrZones.size() == p->zones.size())
        p->ocrZones[nZone].fteState = state;
    return ok();
}

RECAPI RECERR_T kRecGetOCRZoneFormRecognitionState(void* hPage, int32_t xZone, FORMRECOGNITIONSTATE* pInfo,
                                                    int32_t* pNumModChar, char16_t** ppDataRuleName)
{
    std::lock_guard<std::mutex> g(lock);
    if (ppDataRuleName)
        *ppDataRuleName = nullptr;
    RECERR_T rc;
    Zone* z = zoneAt(hPage, xZone, true, rc);
    if (!z)
        return rc;
    if (!pInfo)
        return setErr(RECERR::API_PARAMETER_ERR, "no place for the state");
    const Page* p = (Page*)hPage;
    std::vector<size_t> letters = lettersIn(p, z->rects);
    std::string text = toU8(textOf(p, letters));
    int32_t rejected = 0;
    for (size_t i : letters)
        rejected += isRejected(0, p->letters[i]);
    bool matched = z->fteState == FTE_ZONE_USER_VERIFIED || (z->anchorRegExp.empty() && !text.empty());
    if (!matched && !z->anchorRegExp.empty())
        try
        {
            matched = std::regex_match(text, std::regex(toU8(z->anchorRegExp)));
        }
        catch (const std::regex_error&)
        {
            return setErr(RECERR::API_PARAMETER_ERR, "the zone's regular expression is not valid");
        }
    pInfo->matched = matched ? 1 : 0;
    pInfo->confidence = letters.empty() ? 0 : (int32_t)(100 * (letters.size() - rejected) / letters.size());
    if (pNumModChar)
        *pNumModChar = rejected;
    if (ppDataRuleName && !z->anchorRegExp.empty())
        *ppDataRuleName = recDupU16(z->anchorRegExp);
    return ok();
}

// ---- comb cells ----

RECAPI RECERR_T kRecSetCombCells(void* hPage, int32_t iiImg, int32_t xZone, const COMB_CELL_INFO* pCells, int32_t nCells)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc;
    Zone* z = zoneAt(hPage, xZone, false, rc);
    if (!z)
        return rc;
    if (!cellsOk(pCells, nCells))
        return setErr(RECERR::API_PARAMETER_ERR, "no cells or an empty cell");
    z->combCells.assign(pCells, pCells + nCells);
    return ok();
}

RECAPI RECERR_T kRecGetCombCells(void* hPage, int32_t iiImg, int32_t xZone, COMB_CELL_INFO** ppCells, int32_t* pnCells)
{
    std::lock_guard<std::mutex> g(lock);
    if (ppCells)
        *ppCells = nullptr;
    if (pnCells)
        *pnCells = 0;
    RECERR_T rc;
    Zone* z = zoneAt(hPage, xZone, false, rc);
    if (!z)
        return rc;
    if (!ppCells || !pnCells)
        return setErr(RECERR::API_PARAMETER_ERR, "no place for the cells");
    if (z->combCells.empty())
        return ok();
    *ppCells = (COMB_CELL_INFO*)recAlloc(z->combCells.size() * sizeof(COMB_CELL_INFO));
    for (size_t i = 0; i < z->combCells.size(); ++i)
    {
        (*ppCells)[i] = z->combCells[i];
        (*ppCells)[i].nLetters = (int32_t)lettersIn((Page*)hPage, {z->combCells[i].rectBBox}).size();
    }
    *pnCells = (int32_t)z->combCells.size();
    return ok();
}

// ---- table cells ----

RECAPI RECERR_T kRecSetCells(void* hPage, int32_t iiImg, int32_t xZone, const CELL_INFO* pCells, int32_t nCells)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc;
    Zone* z = tableAt(hPage, xZone, false, rc);
    if (!z)
        return rc;
    if (!cellsOk(pCells, nCells))
        return setErr(RECERR::API_PARAMETER_ERR, "no cells or an empty cell");
    std::vector<CELL_INFO> cells(pCells, pCells + nCells);
    for (size_t i = 0; i < cells.size(); ++i)
    {
        for (size_t j = 0; j < i; ++j)
            if (intersects(cells[i].rectBBox, cells[j].rectBBox))
                return setErr(RECERR::API_PARAMETER_ERR, "two cells overlap");
        cells[i].type = ZONETYPE::WT_FLOW;
    }
    sortCells(cells);
    z->cells = cells;
    return ok();
}

RECAPI RECERR_T kRecGetCellInfo(void* hPage, int32_t iiImg, int32_t xZone, int32_t CellIndex, CELL_INFO* pCellInfo)
{
    return getCell(hPage, xZone, CellIndex, false, pCellInfo);
}

RECAPI RECERR_T kRecGetOCRCellInfo(void* hPage, int32_t iiImg, int32_t xZone, int32_t CellIndex, CELL_INFO* pCellInfo)
{
    return getCell(hPage, xZone, CellIndex, true, pCellInfo);
}

RECAPI RECERR_T kRecSplitCells(void* hPage, int32_t iiImg, int32_t xZone, BOOL32 bVertical, const RECT* pRect,
                               POINT Position, int32_t LineWidth, int32_t LineStyle, int32_t lineColor)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc;
    Zone* z = tableAt(hPage, xZone, false, rc);
    if (!z)
        return rc;
    if (!pRect || !validRect(*pRect))
        return setErr(RECERR::API_PARAMETER_ERR, "an empty rectangle");
    const RECT& s = *pRect;
    std::vector<size_t> crossed;
    for (size_t i = 0; i < z->cells.size(); ++i)
    {
        const RECT& c = z->cells[i].rectBBox;
        if (bVertical ? (c.left < Position.x && Position.x < c.right && c.top < s.bottom && s.top < c.bottom)
                      : (c.top < Position.y && Position.y < c.bottom && c.left < s.right && s.left < c.right))
            crossed.push_back(i);
    }
    if (crossed.size() != 1)
        return setErr(RECERR::API_PARAMETER_ERR, "the splitting line must cross exactly one cell");
    CELL_INFO a = z->cells[crossed[0]], b = a;
    if (bVertical)
        a.rectBBox.right = b.rectBBox.left = Position.x;
    else
        a.rectBBox.bottom = b.rectBBox.top = Position.y;
    z->cells[crossed[0]] = a;
    z->cells.push_back(b);
    sortCells(z->cells);
    return ok();
}

RECAPI RECERR_T kRecMergeCells(void* hPage, int32_t iiImg, int32_t xZone, const RECT* pRect)
{
    std::lock_guard<std::mutex> g(lock);
    RECERR_T rc;
    Zone* z = tableAt(hPage, xZone, false, rc);
    if (!z)
        return rc;
    if (!pRect)
        return setErr(RECERR::API_PARAMETER_ERR, "no rectangle");
    std::vector<CELL_INFO> in, out;
    std::vector<RECT> boxes;
    int64_t area = 0;
    for (const CELL_INFO& c : z->cells)
    {
        const RECT& r = c.rectBBox;
        bool inside = r.left >= pRect->left && r.right <= pRect->right && r.top >= pRect->top && r.bottom <= pRect->bottom;
        (inside ? in : out).push_back(c);
        if (inside)
            boxes.push_back(r), area += (int64_t)(r.right - r.left) * (r.bottom - r.top);
    }
    RECT u = boundingBox(boxes);
    bool touched = false;
    for (const CELL_INFO& c : out)
        touched = touched || intersects(c.rectBBox, u);
    if (in.empty() || touched || area != (int64_t)(u.right - u.left) * (u.bottom - u.top))
        return setErr(RECERR::API_PARAMETER_ERR, "the cells inside the rectangle do not fill a rectangle of their own");
    in[0].rectBBox = u;
    out.push_back(in[0]);
    sortCells(out);
    z->cells = out;
    return ok();
}

RECAPI RECERR_T kRecGetCellName(void* hPage, int32_t xZone, int32_t cellIndex, const char16_t** pName)
{
    return getCellName(hPage, xZone, cellIndex, false, pName);
}

RECAPI RECERR_T kRecGetOCRCellName(void* hPage, int32_t xZone, int32_t cellIndex, const char16_t** pName)
{
    return getCellName(hPage, xZone, cellIndex, true, pName);
}

RECAPI RECERR_T kRecGetOCRTableCellText(int32_t sid, void* hPage, int32_t nZone, int32_t nCell, char16_t** pText, int32_t* textSize)
{
    std::lock_guard<std::mutex> g(lock);
    if (pText)
        *pText = nullptr;
    if (textSize)
        *textSize = 0;
    RECERR_T rc;
    Zone* z = tableAt(hPage, nZone, true, rc);
    if (!z)
        return rc;
    if (nCell < 0 || nCell >= (int32_t)z->cells.size())
        return setErr(RECERR::API_INDEX_ERR, "no cell at this index");
    if (!pText)
        return setErr(RECERR::API_PARAMETER_ERR, "no place for the text");
    const Page* p = (Page*)hPage;
    std::u16string text = textOf(p, lettersIn(p, {z->cells[nCell].rectBBox}));
    *pText = recDupU16(text);
    if (textSize)
        *textSize = (int32_t)text.size();
    return ok();
}

RECAPI RECERR_T kRecGetHSplitters(void* hPage, int32_t iiImg, int32_t xZone, int32_t** ppSplitters, int32_t* pnSplitters)
{
    return getSplitters(hPage, xZone, false, ppSplitters, pnSplitters);
}

RECAPI RECERR_T kRecGetVSplitters(void* hPage, int32_t iiImg, int32_t xZone, int32_t** ppSplitters, int32_t* pnSplitters)
{
    return getSplitters(hPage, xZone, true, ppSplitters, pnSplitters);
}

// ---- form templates ----

RECAPI RECERR_T kRecLoadFormTemplateLibraryW(int32_t sid, const char16_t* pTmplLib, BOOL32 bLoadSTS,
                                              void*** ppFormTmplArray, int32_t* pnFormTmpl)
{
    std::lock_guard<std::mutex> g(lock);
    if (ppFormTmplArray)
        *ppFormTmplArray = nullptr;
    if (pnFormTmpl)
        *pnFormTmpl = 0;
    if (!pTmplLib || !ppFormTmplArray || !pnFormTmpl)
        return setErr(RECERR::API_PARAMETER_ERR, "no library name or no place for the templates");
    std::vector<uint8_t> data;
    if (!fileRead(toU8(pTmplLib), data))
        return setErr(RECERR::IMF_FILE_ERR, "the template library cannot be read");
    std::vector<FormTemplate> lib;
    if (!parseLibrary(std::string(data.begin(), data.end()), lib))
        return setErr(RECERR::IMF_FORMAT_ERR, "a line of the template library cannot be read");
    *ppFormTmplArray = (void**)recAlloc(lib.size() * sizeof(void*));
    for (size_t i = 0; i < lib.size(); ++i)
    {
        FormTemplate* t = new FormTemplate(lib[i]);
        templates.insert(t);
        (*ppFormTmplArray)[i] = t;
    }
    *pnFormTmpl = (int32_t)lib.size();
    return ok();
}

RECAPI RECERR_T kRecFreeFormTemplateArray(void** hFormTmplArray, int32_t nFormTmpl, BOOL32 bFlag)
{
    std::lock_guard<std::mutex> g(lock);
    if (nFormTmpl < 0 || (nFormTmpl > 0 && !hFormTmplArray))
        return setErr(RECERR::API_PARAMETER_ERR, "no template array");
    for (int32_t i = 0; i < nFormTmpl; ++i)
        if (templates.erase((FormTemplate*)hFormTmplArray[i]))
        {
            delete (FormTemplate*)hFormTmplArray[i];
            hFormTmplArray[i] = nullptr;
        }
    return ok();
}

RECAPI RECERR_T kRecGetFormTemplateInfoW(void* hFormTmpl, char16_t** pFullName, char16_t** pFormPath, int32_t* FormPage)
{
    std::lock_guard<std::mutex> g(lock);
    if (pFullName)
        *pFullName = nullptr;
    if (pFormPath)
        *pFormPath = nullptr;
    if (!templates.count((FormTemplate*)hFormTmpl) || !pFullName || !pFormPath || !FormPage)
        return setErr(RECERR::API_PARAMETER_ERR, "not a form template handle");
    const FormTemplate* t = (FormTemplate*)hFormTmpl;
    *pFullName = recDupU16(t->name);
    *pFormPath = recDupU16(t->path);
    *FormPage = t->page;
    return ok();
}

RECAPI RECERR_T kRecGetFormTemplateNameW(void* hPage, char16_t** ppName)
{
    std::lock_guard<std::mutex> g(lock);
    if (ppName)
        *ppName = nullptr;
    if (!isPage(hPage) || !ppName)
        return setErr(RECERR::API_PARAMETER_ERR, "not a page handle");
    *ppName = recDupU16(((Page*)hPage)->formTemplate);
    return ok();
}

RECAPI RECERR_T kRecFindFormTemplateW(int32_t sid, void* hPage, void** hFormTmplArray, int32_t nFormTmpl,
                                       const char16_t* FormPath, int32_t FirstPage, int32_t LastPage,
                                       void** hFormTmplCollection, void** BestMatchingId, int32_t* Confidence, int32_t* nMatching)
{
    std::lock_guard<std::mutex> g(lock);
    if (hFormTmplCollection)
        *hFormTmplCollection = nullptr;
    if (BestMatchingId)
        *BestMatchingId = nullptr;
    if (Confidence)
        *Confidence = 0;
    if (nMatching)
        *nMatching = 0;
    if (!isPage(hPage) || nFormTmpl < 0 || (nFormTmpl > 0 && !hFormTmplArray) || !hFormTmplCollection || !BestMatchingId)
        return setErr(RECERR::API_PARAMETER_ERR, "not a page, no templates or no place for the match");
    std::vector<FormTemplate*> given;
    for (int32_t i = 0; i < nFormTmpl; ++i)
    {
        if (!templates.count((FormTemplate*)hFormTmplArray[i]))
            return setErr(RECERR::API_PARAMETER_ERR, "not a form template handle");
        given.push_back((FormTemplate*)hFormTmplArray[i]);
    }
    Page* p = (Page*)hPage;
    const Img* img = &p->img[IMAGEINDEX::II_CURRENT];
    if (img->w == 0)
        img = &p->img[IMAGEINDEX::II_ORIGINAL];
    std::vector<std::pair<int64_t, FormTemplate*>> cand;
    for (FormTemplate* t : given)
        if ((!FormPath || !*FormPath || t->path == FormPath) && (FirstPage < 0 || t->page >= FirstPage) &&
            (LastPage < 0 || t->page <= LastPage))
            cand.push_back({(int64_t)std::abs(t->w - img->w) + std::abs(t->h - img->h), t});
    std::stable_sort(cand.begin(), cand.end(), [](const auto& a, const auto& b) { return a.first < b.first; });
    collections.push_back(std::make_unique<std::vector<Match>>());
    std::vector<Match>& c = *collections.back();
    for (const auto& e : cand)
    {
        int64_t span = std::max<int64_t>(1, (int64_t)img->w + img->h);
        Match m {e.second->name, e.second->path, e.second->page, 0, (int32_t)std::max<int64_t>(0, 100 - 100 * e.first / span)};
        for (FormTemplate* t : given)
            m.pageCount += t->path == m.path;
        c.push_back(m);
    }
    *hFormTmplCollection = &c;
    if (!cand.empty())
    {
        const FormTemplate* best = cand[0].second;
        p->zones = best->zones;
        p->formTemplate = best->name;
        p->templateAttrs = best->attrs;
        *BestMatchingId = &c[0];
        if (Confidence)
            *Confidence = c[0].confidence;
    }
    if (nMatching)
        *nMatching = (int32_t)c.size();
    return ok();
}

RECAPI RECERR_T kRecGetFindFormTemplateInfoW(void* hFormTmplCollection, char16_t** pInfo)
{
    std::lock_guard<std::mutex> g(lock);
    if (pInfo)
        *pInfo = nullptr;
    const std::vector<Match>* c = collectionOf(hFormTmplCollection);
    if (!c || !pInfo)
        return setErr(RECERR::API_PARAMETER_ERR, "not a template collection handle");
    std::u16string info;
    for (const Match& m : *c)
        info += m.name + u"|" + m.path + u"|" + toU16(std::to_string(m.page)) + u"|" + toU16(std::to_string(m.confidence)) + u"\n";
    *pInfo = recDupU16(info);
    return ok();
}

RECAPI RECERR_T kRecGetMatchingInfoW(void* MatchId, char16_t** pFullName, char16_t** pFormPath, int32_t* FormPage, int32_t* PageCount)
{
    std::lock_guard<std::mutex> g(lock);
    if (pFullName)
        *pFullName = nullptr;
    if (pFormPath)
        *pFormPath = nullptr;
    const Match* m = matchOf(MatchId);
    if (!m || !pFullName)
        return setErr(RECERR::API_PARAMETER_ERR, "not a matching id");
    *pFullName = recDupU16(m->name);
    if (pFormPath)
        *pFormPath = recDupU16(m->path);
    if (FormPage)
        *FormPage = m->page;
    if (PageCount)
        *PageCount = m->pageCount;
    return ok();
}
