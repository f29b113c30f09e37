/*
 * Builds the key-value requisites that billing uses to identify a VCS domain, a stream domain or
 * an on-prem installation.
 */
using Portal.BillingAccounts;

namespace TelnoVik.Talk.Platform.Billing
{
    public static class TalkBillingRequisites
    {
        private const string DomainIdKey = "domain";
        private const string DomainUrlRequisite = "talk/name";
        private const string OnPremKeyRequisite = "talk/onpremkey";
        private const string StreamNameRequisite = "stream/name";

        public static BillingRequisites MakeVcsBillingRequisites(string domainId, string domainUrl)
        {
            return new BillingRequisites
                {
                    {DomainIdKey, domainId},
                    {DomainUrlRequisite, domainUrl}
                };
        }

        /// <summary>
        /// Uses the same domain key as the VCS variant but stores the URL under the stream name
        /// key, so the two sets differ only in their second key.
        /// </summary>
        public static BillingRequisites MakeStreamBillingRequisites(string domainId, string domainUrl)
        {
            return new BillingRequisites
                {
                    {DomainIdKey, domainId},
                    {StreamNameRequisite, domainUrl}
                };
        }

        /// <summary>
        /// On-prem requisites hold just the key, with no domain entry.
        /// </summary>
        public static BillingRequisites MakeBillingRequisitesForOnPrem(string onPremKey)
        {
            return new BillingRequisites
                {
                    {OnPremKeyRequisite, onPremKey}
                };
        }
    }
}
