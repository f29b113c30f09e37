/*
 * Not-found style exception holding a message and an optional inner exception.
 */
using System;

namespace TelnoVik.Talk.Recordings.Exceptions;

public class RecordingNotFoundException : Exception
{
    public RecordingNotFoundException(string message, Exception error = null)
        : base(message, error)
    {
    }
}
