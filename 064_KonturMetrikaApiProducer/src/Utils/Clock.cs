/*
 * Supplies local wall time and the int millisecond count from Environment.TickCount.
 */
using System;

namespace Kontur.Metrika.Api.Producer.Utils
{
    internal class Clock : IClock
    {
        public DateTime Now() => DateTime.Now;

        public int TicksFromSystemStart() => Environment.TickCount;
    }
}
