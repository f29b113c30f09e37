/*
 * Conflict exception for a mismatch on the editor version. It records the expected and actual
 * versions as properties, in the error details and in the message text.
 */
using System.Collections.Generic;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Recordings.Exceptions;

public class VideoEditorVersionChangedException : ConflictException
{
    public VideoEditorVersionChangedException(int expectedVersion, int actualVersion)
        : base(VersionChanged,
               new Dictionary<string, object>
                   {
                       ["expectedVersion"] = expectedVersion,
                       ["actualVersion"] = actualVersion,
                   },
               $"Editor version changed. Expected: {expectedVersion}, actual: {actualVersion}"
        )
    {
        ExpectedVersion = expectedVersion;
        ActualVersion = actualVersion;
    }

    public int ExpectedVersion { get; }
    public int ActualVersion { get; }

    /// <summary>
    /// One error code string, shared by every instance and passed to the base constructor.
    /// </summary>
    private static readonly ErrorCode VersionChanged = (ErrorCode)"VersionChanged";
}
