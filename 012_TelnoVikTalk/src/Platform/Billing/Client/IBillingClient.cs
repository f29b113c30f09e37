/*
 * Declares two outbound billing contracts: activating a code for a billing account, with a
 * response typed by ActivationCodeError, and fetching an international pay token from domain,
 * account and user contact details.
 */
using TelnoVik.Talk.Platform.Billing.Client.Errors;

namespace TelnoVik.Talk.Platform.Billing.Client
{
    internal interface IBillingClient
    {
        Task<BillingResponse<ActivationCodeError>> Activate(Guid billingAccount, string activationCode);
    }

    internal interface IInternationalStoreClient
    {
        Task<Guid> GetInternationalPayToken(
            string domainUrl,
            string billingAccount,
            string userId,
            string email,
            string mobilePhone,
            string fullname);
    }
}
