/*
 * Exception type that adds no members to the ones it inherits from Exception.
 */
using System;

namespace TelnoVik.Talk.Rooms.Statistics.Exceptions
{
    public class StatisticToLargeException : Exception
    {
    }
}
