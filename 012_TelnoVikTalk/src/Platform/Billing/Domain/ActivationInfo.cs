/*
 * Record of one billing-code activation: which domain and billing account, which product and code,
 * when and by whom. Properties have private setters, so values come only from the constructor or
 * from deserialization.
 */
using Backyard.Data;

using TelnoVik.Talk.Platform.Billing.Common.Domain;

namespace TelnoVik.Talk.Platform.Billing.Domain
{
    public class ActivationInfo : IHasPrimaryKey<string>
    {
        private ActivationInfo()
        {
        }

        public ActivationInfo(string domainId, string billingAccount, BillingProduct billingProduct, string billingActivationCode, DateTime activationTime, string activatedBy)
        {
            DomainId = domainId;
            BillingAccount = billingAccount;
            BillingProduct = billingProduct;
            BillingActivationCode = billingActivationCode;
            ActivationTime = activationTime;
            ActivatedBy = activatedBy;
        }

        /// <summary>
        /// Id is not set by the constructor; the generator configured in ActivationInfoMap assigns
        /// it when the record is inserted with an empty Id.
        /// </summary>
        public string Id { get; private set; }
        public string DomainId { get; private set; }
        public string BillingAccount { get; private set; }
        public BillingProduct BillingProduct { get; private set; }
        public string BillingActivationCode { get; private set; }
        public DateTime ActivationTime { get; private set; }
        public string ActivatedBy { get; private set; }
    }
}
