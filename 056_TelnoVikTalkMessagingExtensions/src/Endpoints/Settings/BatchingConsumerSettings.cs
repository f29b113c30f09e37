/*
 * Extends ConsumerSettings with separate message, concurrency and time limits.
 */
using System;

namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Settings
{
    public class BatchingConsumerSettings : ConsumerSettings
    {
        public int MessageLimit { get; set; }
        public int ConcurrencyLimit { get; set; }
        public TimeSpan TimeLimit { get; set; }
    }
}
