using System;
using System.Runtime.InteropServices;
using OmniPageCSDK.ArgTypes;
using OmniPageCSDK.CAPI;
using Xunit;

// The stand-in keeps one engine state per process, as the engine does: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CAPI.Tests
{
    /// <summary>
    /// Starts the engine once for the test run, as a caller does before any other call.
    /// </summary>
    public static class Engine
    {
        private static bool started;

        public static void Start()
        {
            if (!started)
            {
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecInit("Tests", "CAPI.Tests"));
                started = true;
            }
        }

        /// <summary>
        /// A page loaded with kRecLoadImgM from the rows of px, bpl bytes each.
        /// </summary>
        public static IntPtr LoadPage(int sid, int w, int h, int bpp, int bpl, byte[] px)
        {
            IMG_INFO info = new IMG_INFO { Size = new SIZE(w, h), DPI = new SIZE(300, 300), BitsPerPixel = (ushort)bpp, BytesPerLine = (uint)bpl };
            GCHandle pin = GCHandle.Alloc(px, GCHandleType.Pinned);
            try
            {
                Assert.Equal(RECERR.REC_OK, RecAPI.kRecLoadImgM(sid, pin.AddrOfPinnedObject(), info, out IntPtr page));
                return page;
            }
            finally
            {
                pin.Free();
            }
        }
    }
}
