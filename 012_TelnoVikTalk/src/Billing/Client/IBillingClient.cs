/*
 * Contract for code activation, implemented by BillingClient and by a class that throws.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Talk.Billing.Client.Errors;

namespace TelnoVik.Talk.Billing.Client;

internal interface IBillingClient
{
    Task<BillingResponse<ActivationCodeError>> Activate(Guid billingAccount, string activationCode);
}
