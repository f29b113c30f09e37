/*
 * Batch time and message limits for BatchOptions, defaulting to one second and ten messages.
 */
using System;

namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Settings
{
    public class BatchSettings
    {
        public TimeSpan TimeLimit { get; set; } = TimeSpan.FromSeconds(1);
        public int MessageLimit { get; set; } = 10;
    }
}
