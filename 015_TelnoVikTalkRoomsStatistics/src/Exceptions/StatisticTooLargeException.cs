/*
 * Signals a failed report build: the message joins a fixed Russian prefix with the given
 * prescription, passes LogLevel.Warning, and keeps the bare prefix as DefaultMessage.
 */
using System;

using JetBrains.Annotations;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Rooms.Statistics.Exceptions;

[PublicAPI]
public class StatisticTooLargeException : BadRequestException
{
    public StatisticTooLargeException(string prescription)
        : base("Произошла ошибка при формировании отчета. " + prescription, LogLevel.Warning, DefaultMessage, Array.Empty<object>())
    {
    }

    private const string DefaultMessage = "Произошла ошибка при формировании отчета";
}
