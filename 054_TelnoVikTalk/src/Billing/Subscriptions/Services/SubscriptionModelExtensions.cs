/*
 * Reads the named id and the resource counts out of a billing SubscriptionModel for the maker.
 * Each count is totalled across every service, matches resource names case-insensitively and skips
 * resources that have no count.
 */
using System;
using System.Linq;
using TelnoVik.Billy.Billing.AuthorizationApi.Client.Models;
using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.Billing.Subscriptions.Services
{
    internal static class SubscriptionModelExtensions
    {
        /// <summary>
        /// Only the first service's NamedId is used, and First throws when Services is empty.
        /// </summary>
        public static string GetNamedId(this SubscriptionModel subscriptionModel)
        {
            return subscriptionModel.Services.First().NamedId;
        }

        public static int GetUsersCount(this SubscriptionModel subscriptionModel)
        {
            return GetTotalCount(subscriptionModel, "users");
        }

        public static int GetRoomsCount(this SubscriptionModel subscriptionModel)
        {
            return GetTotalCount(subscriptionModel, "room");
        }

        public static int GetKiosksCount(this SubscriptionModel subscriptionModel)
        {
            return GetTotalCount(subscriptionModel, "terminal");
        }
                
        public static int GetViewersCount(this SubscriptionModel subscriptionModel)
        {
            return GetTotalCount(subscriptionModel, "viewer");
        }
        
        public static int GetSpeakersCount(this SubscriptionModel subscriptionModel)
        {
            return GetTotalCount(subscriptionModel, "speakers");
        }
        
        public static int GetEventsCount(this SubscriptionModel subscriptionModel)
        {
            return GetTotalCount(subscriptionModel, "events");
        }
        
        public static int GetEmailsCount(this SubscriptionModel subscriptionModel)
        {
            return GetTotalCount(subscriptionModel, "emails");
        }
        
        /// <summary>
        /// Example: two services with "Users" counts of 5 and 5, plus a third whose count is null,
        /// give 10. A name with no matching resources gives 0. Convert.ToInt32 throws if the total
        /// is outside the int range.
        /// </summary>
        private static int GetTotalCount(this SubscriptionModel subscriptionModel, string resourceNamedId)
        {
            return Convert.ToInt32(subscriptionModel.Services
                .Sum(service => service.Resources
                    .Where(r => r.NamedId.EqualsIgnoreCase(resourceNamedId) && r.Count.HasValue)
                    .Sum(r => r.Count.Value)));
        }
    }
}
