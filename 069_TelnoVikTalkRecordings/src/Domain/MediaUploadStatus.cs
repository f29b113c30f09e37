/*
 * Upload states numbered from 1, so the default value 0 matches no member.
 */
namespace TelnoVik.Talk.Recordings.Domain;

public enum MediaUploadStatus
{
    Waiting = 1,

    Processing = 2,

    Complete = 3,

    Error = 4,

    Recording = 5,

    Cancelled = 6,
}
