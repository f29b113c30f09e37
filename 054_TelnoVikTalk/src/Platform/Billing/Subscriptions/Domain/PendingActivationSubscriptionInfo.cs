/*
 * Tracks one subscription awaiting activation; Id stays null until storage assigns it, and
 * MakeProcessed marks the record done.
 */
using Backyard.Data;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

public class PendingActivationSubscriptionInfo : IHasPrimaryKey<string>
{
    public string? Id { get; private set; }
    public string SubscriptionId { get; private set; }
    public bool IsProcessed { get; private set; }
    public DateTime? ProcessingTime { get; private set; }

    public PendingActivationSubscriptionInfo()
    {
    }

    public PendingActivationSubscriptionInfo(string subscriptionId)
    {
        SubscriptionId = subscriptionId;
    }

    /// <summary>
    /// Sets the flag and a UTC timestamp; calling it a second time overwrites the time.
    /// </summary>
    public void MakeProcessed()
    {
        IsProcessed = true;
        ProcessingTime = DateTime.UtcNow;
    }
}
