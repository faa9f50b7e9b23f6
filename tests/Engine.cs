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
    }
}
