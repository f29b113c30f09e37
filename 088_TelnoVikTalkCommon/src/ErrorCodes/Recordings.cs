/*
 * Recording error codes, both aliasing ErrorCode.Recordings members: one for an already active
 * recording and one for upload failure.
 */
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Common.ErrorCodes;

public partial class ErrorCodes
{
    public static class Recordings
    {
        public static readonly ErrorCode ActiveRecordingExists = ErrorCode.Recordings.ActiveRecordingExists;
        public static readonly ErrorCode UploadError = ErrorCode.Recordings.UploadError;
    }
}
