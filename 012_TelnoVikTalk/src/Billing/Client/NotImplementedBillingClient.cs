/*
 * IBillingClient whose Activate throws NotImplementedException on every call, so no caller ever
 * gets a response.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Talk.Billing.Client.Errors;

namespace TelnoVik.Talk.Billing.Client;

internal class NotImplementedBillingClient : IBillingClient
{
    public Task<BillingResponse<ActivationCodeError>> Activate(Guid billingAccount, string activationCode)
    {
        throw new NotImplementedException();
    }
}
