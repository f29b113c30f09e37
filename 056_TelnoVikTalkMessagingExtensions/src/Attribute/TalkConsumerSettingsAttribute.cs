/*
 * Class-level settings read by SettingsConsumerDefinition: faulted messages are discarded, and
 * three retries three seconds apart apply unless overridden.
 */
using System;

namespace TelnoVik.Talk.Messaging.Extensions.Attribute;

[AttributeUsage(AttributeTargets.Class)]
public class TalkConsumerSettingsAttribute : System.Attribute
{
    public bool DiscardSkippedMessages { get; set; }
    public bool DiscardFaultedMessages { get; set; } = true;

    public int RetryCount { get; set; } = 3;
    public TimeSpan RetryInterval { get; set; } = TimeSpan.FromSeconds(3);
}
