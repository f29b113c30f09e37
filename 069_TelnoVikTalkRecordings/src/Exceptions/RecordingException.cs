/*
 * General exception holding a message and an optional inner exception.
 */
using System;

namespace TelnoVik.Talk.Recordings.Exceptions;

public class RecordingException : Exception
{
    public RecordingException(string message, Exception error = null)
        : base(message, error)
    {
    }
}
