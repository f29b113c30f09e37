/*
 * Exception carrying only a caller-supplied message, with no inner exception.
 */
using System;

namespace TelnoVik.Talk.Recordings.Exceptions;

public class RecordingForbiddenException : Exception
{
    public RecordingForbiddenException(string message)
        : base(message)
    {
    }
}
