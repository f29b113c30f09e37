/*
 * Declares a start method taking a sending period and a count-supplying callback.
 */
using System;

namespace TelnoVik.Talk.WebSockets
{
    public interface IWsConnectionsMetricSender
    {
        void Start(TimeSpan sendingPeriod, Func<int> getCount);
    }
}
