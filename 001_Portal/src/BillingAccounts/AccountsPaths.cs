/*
 * Holds the relative URL paths for the billing accounts service, split between the version 2.1 and
 * version 3 prefixes, plus the event feed paths; callers concatenate ids and suffixes onto these
 * strings.
 */
using System;

// ReSharper disable CheckNamespace

namespace Portal.BillingAccounts
{
    internal static class AccountsPaths
    {
        public const string Ping = Prefix_3_0;
        public const string GetId = "accounts/v3/locks/";
        public const string Patch = Prefix_3_0;
        public const string Create = Prefix_3_0;
        public const string PatchOrCreate = Prefix_2_1;
        public const string Delete = Prefix_3_0;
        public const string Restore = Prefix_3_0;
        public const string Prefix_2_1 = "accounts/v2.1/";
        public const string Prefix_3_0 = "accounts/v3/";
        public const string Events = "news/v1/billingaccounts";
        public static string DetailedEvents => $"{Events}/extended";

        /// <summary>
        /// Returns the prefix unchanged and maps null to an empty string, so the caller appends the
        /// rest of the path.
        /// </summary>
        public static string Search(string prefix)
        {
            return prefix ?? "";
        }

        public static string GetAccount(string prefix)
        {
            return prefix ?? "";
        }

        /// <summary>
        /// Picks the batch endpoint by version: Prefix_2_1 gives "accounts/v2.1/groups" and
        /// Prefix_3_0 gives "accounts/v3/batchget"; any other prefix, including null, throws
        /// ArgumentException.
        /// </summary>
        public static string BatchGet(string prefix)
        {
            switch (prefix)
            {
                case Prefix_2_1:
                    return $"{prefix}groups";
                case Prefix_3_0:
                    return $"{prefix}batchget";
                default:
                    throw new ArgumentException("Unknown version prefix");
            }
        }

        public static string EventsById(Guid id)
        {
            // For example, an id gives "news/v1/billingaccounts/{id}" in the Guid's default text
            // form.
            return $"{Events}/{id}";
        }
    }
}
