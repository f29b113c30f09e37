namespace TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;

// The enums of the subscription models, with the members their callers name; the service may send
// others by number.

/// <summary>
/// Inactive comes first, so a subscription with no state read is not paid.
/// </summary>
public enum SubscriptionState
{
    Inactive,
    Active,
    Wait,
}

public enum SubscriptionType
{
}

public enum SubscriptionTimelineType
{
}

public enum SubscriptionApplyingMethod
{
}

public enum ResourceType
{
}

public enum TrafficType
{
    None,
}

public enum ResourceLimitationType
{
}
