/*
 * Converts H264 and VP8 decoder limits, given in 16x16 macroblocks of 256 pixels, into a pixel
 * budget per frame for DisplayResolutionPicker.
 */
using System;

namespace TelnoVik.Talk.Sip.Common.Codecs
{
    public static class DecoderPerformance
    {
        public static long CalculateAvailableResolutionForFpsH264(int maxFramePerSecond, int maxMacroblocksPerFrame, int maxMacroblocksPerSecond)
        {
            if (maxFramePerSecond == 0)
                throw new ArgumentException(nameof(maxFramePerSecond));

            // https://www.rfc-editor.org/rfc/rfc6184#section-8.2.1
            var maxPixelPerSecond  = (long)maxMacroblocksPerSecond / maxFramePerSecond * 256L;
            var maxPixelPerssFrame = maxMacroblocksPerFrame * 256L;
            // Example: max-mbps 108000 at 30 fps gives 3600 macroblocks, or 921600 pixels. With
            // max-fs 3600 both limits are 921600, which is exactly 1280x720.
            return Math.Min(maxPixelPerSecond, maxPixelPerssFrame);
        }

        public static long CalculateAvailableFpsVP8(int maxMacroblocksPerFrame)
        {
            return maxMacroblocksPerFrame * 256L;
        }
    }
}
