using TelnoVik.Talk.Billing.Domain;

namespace TelnoVik.Talk.Billing.Common.Domain
{
    public enum TalkProduct
    {
        /// <summary>
        /// Untagged, so it maps to no billing product.
        /// </summary>
        Unknown,

        [BillingProduct(BillingProduct.VCS)]
        VCS,
        
        // В биллинге стрим.
        [BillingProduct(BillingProduct.Stream)]
        Broadcast,
        
        // В биллинге стрим.
        [BillingProduct(BillingProduct.Stream)]
        Webinar,

        /// <summary>
        /// Broadcast, Webinar and Stream all map to billing Stream, code 156.
        /// </summary>
        [BillingProduct(BillingProduct.Stream)] 
        Stream,

        [BillingProduct(BillingProduct.VCS)]
        VcsTrial,

        [BillingProduct(BillingProduct.Stream)]
        StreamTrial,

        /// <summary>
        /// Free and unknown tariffs; untagged like Unknown.
        /// </summary>
        Demo
    }
}
