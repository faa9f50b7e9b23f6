/*
 * Decodes the image named on the command line and passes its pixels to the engine as a 32-bit page
 * with one zone over the whole image. It then sets the page's letters, recognises with a progress
 * callback, prints the letters and zone text read back, and writes a text file beside the input.
 * Step only prints each return code, so later calls run even after a failure. The exit code is 2
 * for bad arguments, 1 for an unreadable image and 0 otherwise.
 */
using System;
using System.IO;
using OmniPageCSDK.ArgTypes;
using OmniPageCSDK.CAPI;
using SkiaSharp;

namespace Example
{
    /// <summary>
    /// Prints the progress of a recognition.
    /// </summary>
    class Progress : PROGMON_CB
    {
        /// <summary>
        /// Returning 0 lets the job run on; a nonzero value would stop it.
        /// </summary>
        public override int ProgressMonitorCallBack(int percent, IntPtr context)
        {
            Console.WriteLine("progress: " + percent + " %");
            return 0;
        }
    }

    /// <summary>
    /// Reads an image file into a page, recognises it and writes its text, as a caller of the
    /// library does: dotnet run --project example -- IMAGE
    /// </summary>
    class Program
    {
        static void Step(string name, RECERR rc)
        {
            Console.WriteLine(name + ": " + rc);
        }

        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- IMAGE");
                return 2;
            }
            // A missing file and a file SkiaSharp cannot decode both leave null here, and both
            // exit with 1.
            SKBitmap decoded = File.Exists(args[0]) ? SKBitmap.Decode(args[0]) : null;
            if (decoded == null)
            {
                Console.Error.WriteLine("error: cannot read the image file " + args[0]);
                return 1;
            }
            // Bgra8888 gives 4 bytes a pixel, which is what BitsPerPixel = 32 below declares.
            SKBitmap bitmap = decoded.Copy(SKColorType.Bgra8888);
            const int sid = 0;

            Step("kRecInit", RecAPI.kRecInit("Example", "CAPI example"));

            IMG_INFO info = new IMG_INFO();
            info.Size = new SIZE(bitmap.Width, bitmap.Height);
            // The resolution is fixed at 300 dpi and is not read from the file.
            info.DPI = new SIZE(300, 300);
            info.BitsPerPixel = 32;
            // RowBytes includes any row padding, so the engine steps rows as the bitmap stores
            // them.
            info.BytesPerLine = (uint)bitmap.RowBytes;
            IntPtr page;
            Step("kRecLoadImgM", RecAPI.kRecLoadImgM(sid, bitmap.GetPixels(), info, out page));

            ZONE zone = new ZONE();
            RecAPI.kRecInitZone(zone);
            zone.rectBBox = new RECT { left = 0, top = 0, right = bitmap.Width, bottom = bitmap.Height };
            Step("kRecInsertZone", RecAPI.kRecInsertZone(page, IMAGEINDEX.II_CURRENT, zone, 0));

            // The stand-in reads no text in pixels: the page's text is the letters given to it.
            string text = "Hello";
            LETTER[] letters = new LETTER[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                letters[i] = new LETTER();
                // Boxes are 10 wide on a 12-pixel pitch; for example, the third letter starts at
                // 10 + 2 * 12 = 34.
                letters[i].left = 10 + i * 12;
                letters[i].top = 10;
                letters[i].width = 10;
                letters[i].height = 14;
                letters[i].code = text[i];
                letters[i].info = i == 0 ? LETTERINFO.LI_WORDSTART : LETTERINFO.LI_NONE;
            }
            // The OR keeps the word-start flag, so a one-letter text would carry both flags.
            letters[text.Length - 1].info |= LETTERINFO.LI_LINEEND;
            Step("kRecSetLetters", RecAPI.kRecSetLetters(LETTERSTRENGTH.LS_RAW, page, IMAGEINDEX.II_CURRENT, letters));

            Step("kRecSetCBProgMon", RecAPI.kRecSetCBProgMon(sid, new Progress()));
            Step("kRecRecognize", RecAPI.kRecRecognize(sid, page));
            // Registering null removes the callback once recognition is done.
            Step("kRecSetCBProgMon", RecAPI.kRecSetCBProgMon(sid, null));

            LETTER[] recognised;
            Step("kRecGetLetters", RecAPI.kRecGetLetters(page, IMAGEINDEX.II_CURRENT, out recognised));
            foreach (LETTER letter in recognised)
            {
                Console.WriteLine("letter '" + letter.code + "' at " + letter.left + "," + letter.top);
            }
            string zoneText;
            Step("kRecGetOCRZoneText", RecAPI.kRecGetOCRZoneText(sid, page, 0, out zoneText));
            Console.WriteLine("zone text: " + zoneText.TrimEnd());

            Settings.Base.TimeOut = 120;
            Console.WriteLine("Settings.Base.TimeOut: " + Settings.Base.TimeOut);

            // For example, photos/scan.png becomes the full path of photos/scan.txt.
            string output = Path.ChangeExtension(Path.GetFullPath(args[0]), ".txt");
            Step("kRecConvert2DTXT", RecAPI.kRecConvert2DTXT(sid, page, output));
            Console.WriteLine("text written to " + output);

            // The page is freed before kRecQuit.
            Step("kRecFreeImg", RecAPI.kRecFreeImg(page));
            Step("kRecQuit", RecAPI.kRecQuit());
            return 0;
        }
    }
}
