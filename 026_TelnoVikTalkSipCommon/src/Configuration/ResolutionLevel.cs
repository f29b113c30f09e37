/*
 * Describes a video resolution by width, height and frame rate.
 */
namespace TelnoVik.Talk.Sip.Common.Configuration
{
    public class ResolutionLevel
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public int Fps { get; set; }
    }
}
