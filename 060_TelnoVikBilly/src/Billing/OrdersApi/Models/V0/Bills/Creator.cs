/*
 * Holds an optional PublicClientAPIKey identifier, used as a bill's Creator.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V0.Bills
{
    public class Creator
    {
        public Guid? PublicClientAPIKey { get; set; }
    }
}
