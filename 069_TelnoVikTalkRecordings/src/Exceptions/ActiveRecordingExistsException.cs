/*
 * Exception with a fixed Russian message saying that this conference is already being recorded.
 */
using System;

namespace TelnoVik.Talk.Recordings.Exceptions;

public class ActiveRecordingExistsException : Exception
{
    public ActiveRecordingExistsException()
        : base("Запись этой конференции уже идет")
    {
    }
}
