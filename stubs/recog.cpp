// recog.cpp - stand-in of the recognition engine, not the engine.
// Recognition results, the callbacks the caller hands in, batch processing and text output.
// Plain rules it applies:
// - With an IO-stream handler set (kRecSetIOStreamCB), a file read or write of the stand-in goes
//   through it when its "is" callback claims the name (read: open mode 0; write: mode 1, or mode 2
//   and a seek to the end to append); other names, and every name without a handler, use stdio.
#include "recapi.h"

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
