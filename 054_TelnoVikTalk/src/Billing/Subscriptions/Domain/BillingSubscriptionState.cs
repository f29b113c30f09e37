/*
 * Lifecycle states of a billing subscription.
 */
using Backyard.Data;
using Microsoft.Extensions.DependencyInjection;

using TelnoVik.Talk.Billing.Common.Domain;
using TelnoVik.Talk.Billing.Domain;
using TelnoVik.Talk.Billing.Subscriptions.Services;

namespace TelnoVik.Talk.Billing.Subscriptions.Domain;

/// <summary>
/// Values start at 1, so the default value 0 matches no named state.
/// </summary>
public enum BillingSubscriptionState
{
    Inactive = 1,
    Active = 2,
    Wait = 3,
}
