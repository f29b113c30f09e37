/*
 * Bad-request exception reporting that a recording was never edited. It exposes the recording id
 * as a property and in the error details under the key recordingId, under a fixed error code.
 */
using System.Collections.Generic;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Recordings.Exceptions;

public class RecordingNotEditedException : BadRequestException
{
    public RecordingNotEditedException(string recordingId)
        : base(RecordingNotEdited, new Dictionary<string, object> {["recordingId"] = recordingId}, $"Recording '{recordingId}' has never been edited")
    {
        RecordingId = recordingId;
    }

    public string RecordingId { get; }

    private static readonly ErrorCode RecordingNotEdited = (ErrorCode)"RecordingNotEdited";
}
