/*
 * Shared SDP media-type names, with audio and video also available under second aliases that hold
 * the same values, plus an integer video setting.
 */
namespace TelnoVik.Talk.ConferenceTools.SDP
{
    public static class SDPConstants
    {
        public const string MediaTypeAudio = "audio";
        public const string MediaTypeVideo = "video";
        public const string MediaTypeApplication = "application";
        public const string MediaAudio = MediaTypeAudio;
        public const string MediaVideo = MediaTypeVideo;
        /// <summary>
        /// Lists the three media types in the order audio, video, application.
        /// </summary>
        public static readonly string[] MediaTypes = [
            MediaTypeAudio,
            MediaTypeVideo,
            MediaTypeApplication
        ];
        public const int VideoLastNValue = 1;
    }
}
