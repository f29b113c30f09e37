/*
 * Supplies the current time in UTC by reading DateTime.UtcNow on each call.
 */
using System;

namespace Portal.ClientEx.Common.Authentication
{
    internal class DefaultTimeService : ITimeService
    {
        public DateTime GetCurrentUtcTime()
        {
            return DateTime.UtcNow;
        }
    }
}
