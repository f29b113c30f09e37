/*
 * Names video upload states; numbering starts at 1, so the default value 0 matches no state.
 */
namespace TelnoVik.Talk.Recordings.Domain
{
    public enum VideoMediaUploadStatus
    {
        Waiting = 1,
        /// <summary>
        /// The following values count up from 1: Processing is 2, and so on to Cancelled at 6.
        /// </summary>
        Processing,
        Complete,
        Error,
        Recording,
        Cancelled
    }
}
