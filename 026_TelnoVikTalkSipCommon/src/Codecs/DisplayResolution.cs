/*
 * Holds a frame size and frame rate. Two shared 720p presets differ only in fps, and
 * FromResolutionLevel copies fps, width and height from a configured ResolutionLevel.
 */
using TelnoVik.Talk.Sip.Common.Configuration;

namespace TelnoVik.Talk.Sip.Common.Codecs
{
    public class DisplayResolution
    {
        /// <summary>
        /// The presets are static instances with settable properties, so a change made through one
        /// reference is seen by every holder of it.
        /// </summary>
        public static DisplayResolution P720_30FPS = new DisplayResolution
            {
                FramePerSecond = 30,
                Width          = 1280,
                Height         = 720
            };

        public static DisplayResolution P720_15FPS = new DisplayResolution
            {
                FramePerSecond = 15,
                Width          = 1280,
                Height         = 720
            };

        public int FramePerSecond { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public static DisplayResolution FromResolutionLevel(ResolutionLevel resolutionLevel)
        {
            return new DisplayResolution
                {
                    FramePerSecond = resolutionLevel.Fps,
                    Width          = resolutionLevel.Width,
                    Height         = resolutionLevel.Height
                };
        }
    }
}
