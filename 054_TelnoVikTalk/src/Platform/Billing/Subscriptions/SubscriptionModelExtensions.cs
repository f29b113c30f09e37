/*
 * Reads resource counts from an external billing subscription model. Each count getter adds up
 * Count over all resources with a given named ID, across every service or only those of one named
 * service. Resources without a Count are skipped, and the total is converted to int.
 */
using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;
using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions;

internal static class SubscriptionModelExtensions
{
    /// <summary>
    /// Uses only the first service. First throws InvalidOperationException when Services is empty.
    /// </summary>
    public static string GetNamedId(this SubscriptionModel subscriptionModel)
    {
        return subscriptionModel.Services.First().NamedId;
    }

    /// <summary>
    /// Returns 0 when the first service is messenger or whiteboards. Those users are counted by
    /// GetMessengerUsersCount and GetWhiteboardsLicenseCount instead.
    /// </summary>
    public static int GetUsersCount(this SubscriptionModel subscriptionModel)
    {
        var subscriptionNamedId = subscriptionModel.GetNamedId();
        if (subscriptionNamedId.EqualsIgnoreCase("messenger") ||
            subscriptionNamedId.EqualsIgnoreCase("whiteboards"))
            return 0;

        return subscriptionModel.GetTotalCount("users");
    }

    public static int GetRoomsCount(this SubscriptionModel subscriptionModel)
    {
        return subscriptionModel.GetTotalCount("room");
    }

    public static int GetKiosksCount(this SubscriptionModel subscriptionModel)
    {
        return subscriptionModel.GetTotalCount("terminal");
    }

    public static int GetViewersCount(this SubscriptionModel subscriptionModel)
    {
        return subscriptionModel.GetTotalCount("viewer");
    }

    public static int GetSpeakersCount(this SubscriptionModel subscriptionModel)
    {
        return subscriptionModel.GetTotalCount("speakers");
    }

    public static int GetEventsCount(this SubscriptionModel subscriptionModel)
    {
        return subscriptionModel.GetTotalCount("events");
    }

    public static int GetEmailsCount(this SubscriptionModel subscriptionModel)
    {
        return subscriptionModel.GetTotalCount("emails");
    }

    public static int GetDeepFakeChecksCount(this SubscriptionModel subscriptionModel)
    {
        return subscriptionModel.GetTotalCount("check");
    }

    public static int GetMessengerUsersCount(this SubscriptionModel subscriptionModel)
    {
        return subscriptionModel.GetTotalCount("messenger", "users");
    }

    public static int GetWhiteboardsLicenseCount(this SubscriptionModel subscriptionModel)
    {
        return subscriptionModel.GetTotalCount("whiteboards", "users");
    }

    /// <summary>
    /// Adding the sum to decimal zero makes the total a decimal. Convert.ToInt32 then rounds any
    /// fraction to the nearest even integer (2.5 gives 2) and throws OverflowException outside the
    /// int range. Example: counts 10, 5 and null give 15.
    /// </summary>
    private static int GetTotalCount(this SubscriptionModel subscriptionModel, string resourceNamedId)
    {
        return Convert.ToInt32(new decimal(0) + subscriptionModel.Services.Sum(service => service.Resources.Where(r => r.NamedId.EqualsIgnoreCase(resourceNamedId) && r.Count.HasValue).Sum(r => r.Count!.Value)));
    }

    /// <summary>
    /// Only services whose named ID matches are summed. For ("messenger","users"), users resources
    /// on other services are ignored.
    /// </summary>
    private static int GetTotalCount(this SubscriptionModel subscriptionModel, string serviceNameId, string resourceNamedId)
    {
        return Convert.ToInt32(new decimal(0) + subscriptionModel.Services.Where(s => s.NamedId.EqualsIgnoreCase(serviceNameId)).Sum(service => service.Resources.Where(r => r.NamedId.EqualsIgnoreCase(resourceNamedId) && r.Count.HasValue).Sum(r => r.Count!.Value)));
    }
}
