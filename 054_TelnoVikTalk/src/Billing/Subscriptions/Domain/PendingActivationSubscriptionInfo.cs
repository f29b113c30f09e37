/*
 * Tracks one subscription waiting for activation and records when it was processed.
 */
using Backyard.Data;

namespace TelnoVik.Talk.Billing.Subscriptions.Domain;

public class PendingActivationSubscriptionInfo : IHasPrimaryKey<string>
{
    public PendingActivationSubscriptionInfo()
    {
    }

    public PendingActivationSubscriptionInfo(string subscriptionId)
    {
        SubscriptionId = subscriptionId;
    }

    /// <summary>
    /// Stays null until the record is first stored and an Id is generated.
    /// </summary>
    public string Id { get; private set; }
    public string SubscriptionId { get; private set; }
    public bool IsProcessed { get; private set; }
    public DateTime? ProcessingTime { get; private set; }

    /// <summary>
    /// Calling this again overwrites ProcessingTime with the current UTC time.
    /// </summary>
    public void MakeProcessed()
    {
        IsProcessed = true;
        ProcessingTime = DateTime.UtcNow;
    }
}
