/*
 * Carries billing settings: the billing API address and a free-tariff switch, which is false
 * unless set.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Billing.Configuration
{
    public class BillingConfiguration
    {
        /// <summary>
        /// Starts empty rather than null when no value is given.
        /// </summary>
        public string ApiUrl { get; set; } = string.Empty;
        public bool FreeTariffEnabled { get; set; }
    }
}
