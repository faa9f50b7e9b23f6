/*
 * Checks RecAPI helpers that compute values without any engine call except kRecInitZone, which
 * only resets a ZONE object. The helpers cover packing LETTERINFO fields into one value and
 * reading them back, reading the module out of a RECERR code, splitting a length-prefixed
 * alternatives buffer, and composing and splitting colour values. No test calls Engine.Start.
 */
using OmniPageCSDK.ArgTypes;
using OmniPageCSDK.CAPI;
using Xunit;

namespace CAPI.Tests
{
    /// <summary>
    /// The parts of the library that run without the engine: LETTERINFO fields, error codes,
    /// alternatives, colours and zone reset.
    /// </summary>
    public class HelperTests
    {
        /// <summary>
        /// Each case puts a different number in every field at once (for 5: engine 5, type 26, bar
        /// 14), so bits leaking between fields would change a read-back.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(5)]
        [InlineData(31)]
        public void LetterInfoFieldsRoundTrip(int value)
        {
            LETTERINFO info = RecAPI.RH_OCRENGINE_SET((RECOGNITIONMODULE)value)
                | RecAPI.RH_OCRTYPE_SET((FILLINGMETHOD)(31 - value))
                | RecAPI.RH_BARTYPE_SET((BAR_TYPE)(value + 9));

            Assert.Equal((RECOGNITIONMODULE)value, RecAPI.RH_OCRENGINE(info));
            Assert.Equal((FILLINGMETHOD)(31 - value), RecAPI.RH_OCRTYPE(info));
            Assert.Equal((BAR_TYPE)(value + 9), RecAPI.RH_BARTYPE(info));
        }

        [Fact]
        public void ErrorCodeCarriesItsModule()
        {
            // The module is read out of the code itself. Errors are negative and warnings
            // positive.
            Assert.Equal(MODULEID.MID_IMG, RecAPI.ERR_GET_MODULEID(RECERR.IMG_BITSPERPIXEL_ERR));
            Assert.Equal(MODULEID.MID_STSMN, RecAPI.ERR_GET_MODULEID(RECERR.STSMN_PARAMETER_ERR));
            Assert.True((int)RECERR.API_PARAMETER_ERR < 0);
            Assert.True((int)RECERR.SPL_NOMORE_WARN > 0);
        }

        [Fact]
        public void AlternativesAreSplitByTheirLengths()
        {
            // Each alternative is a length char, that many chars, then a 0. So 2,'a','b',0 is
            // "ab", 1,'c',0 is "c", and 3,'x','y','z',0 is "xyz".
            char[] buffer = { (char)2, 'a', 'b', (char)0, (char)1, 'c', (char)0, (char)3, 'x', 'y', 'z', (char)0 };

            // The second and third arguments are a start index and a count. Starting at 4, the
            // length char of "c", with count 2 yields "c" and "xyz".
            Assert.Equal(new[] { "ab", "c" }, RecAPI.GETALLALTERNATIVES(buffer, 0, 2));
            Assert.Equal(new[] { "ab", "c", "xyz" }, RecAPI.GETALLALTERNATIVES(buffer, 0, 3));
            Assert.Equal(new[] { "c", "xyz" }, RecAPI.GETALLALTERNATIVES(buffer, 4, 2));
        }

        [Fact]
        public void ColoursRoundTrip()
        {
            // REC_ARGB(a, r, g, b) and REC_RGBA(r, g, b, a) produce the same value, and
            // REC_GetColorFlags returns that same alpha byte.
            uint argb = RecAPI.REC_ARGB(0x80, 0x12, 0x34, 0x56);

            Assert.Equal(RecAPI.REC_RGBA(0x12, 0x34, 0x56, 0x80), argb);
            // REC_RGB stores red in the low byte, so 0x12, 0x34, 0x56 becomes 0x00563412.
            Assert.Equal(0x00563412u, RecAPI.REC_RGB(0x12, 0x34, 0x56));
            Assert.Equal(0x80, RecAPI.REC_GetAValue(argb));
            Assert.Equal(0x80, RecAPI.REC_GetColorFlags(argb));
            Assert.Equal(0x12, RecAPI.REC_GetRValue(argb));
            Assert.Equal(0x34, RecAPI.REC_GetGValue(argb));
            Assert.Equal(0x56, RecAPI.REC_GetBValue(argb));
        }

        [Fact]
        public void InitZoneResetsEveryField()
        {
            // Every field is first set to a non-default value, so each assertion after
            // kRecInitZone proves that field was reset in the passed object.
            ZONE zone = new ZONE();
            zone.rectBBox = new RECT { left = 1, top = 2, right = 3, bottom = 4 };
            zone.type = (ZONETYPE)3;
            zone.fm = (FILLINGMETHOD)2;
            zone.rm = (RECOGNITIONMODULE)4;
            zone.filter = (CHR_FILTER)7;
            zone.chk_control = (CHKCONTROL)1;
            zone.userdata = 9;
            zone.chk_fn = new CHECKWORD_CB();
            zone.chk_sect = "section";

            Assert.Equal(RECERR.REC_OK, RecAPI.kRecInitZone(zone));

            // After the reset the box is empty, the enums hold their defaults, and the callback
            // and section name are null.
            Assert.Equal(new RECT(), zone.rectBBox);
            Assert.Equal(ZONETYPE.WT_FLOW, zone.type);
            Assert.Equal(FILLINGMETHOD.FM_DEFAULT, zone.fm);
            Assert.Equal(RECOGNITIONMODULE.RM_AUTO, zone.rm);
            Assert.Equal(CHR_FILTER.FILTER_DEFAULT, zone.filter);
            Assert.Equal((CHKCONTROL)0, zone.chk_control);
            Assert.Equal(0, zone.userdata);
            Assert.Null(zone.chk_fn);
            Assert.Null(zone.chk_sect);
        }
    }
}
