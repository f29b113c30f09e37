/*
 * Activates a code for a recipient; the activation time in UTC ticks and the user id are optional,
 * and timeout defaults to 30000.
 */
using System;
using System.Threading.Tasks;
using TelnoVik.Billy.Billing.ProvisioningApi.Models;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Client
{
    public interface IBillingCodeActivationApiClient
    {
        Task<ActivateCodeResult> ActivateCodeAsync(Guid recipientId, string code, long? activationUtcTicks = null, Guid? userId = null, int timeout = 30000);
    }
}
