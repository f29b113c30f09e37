/*
 * Stub clients for both billing interfaces, with every method throwing NotImplementedException.
 */
using TelnoVik.Talk.Platform.Billing.Client.Errors;

namespace TelnoVik.Talk.Platform.Billing.Client
{
    internal class NotImplementedBillingClient : IBillingClient
    {
        /// <summary>
        /// The expression body throws before any Task exists, so callers get the exception at the
        /// call itself rather than when awaiting a faulted task.
        /// </summary>
        public Task<BillingResponse<ActivationCodeError>> Activate(Guid billingAccount, string activationCode)
            => throw new NotImplementedException();
    }
    
    public class NotImplementedInternationalStoreClient : IInternationalStoreClient
    {
        public Task<Guid> GetInternationalPayToken(
            string domainUrl,
            string billingAccount,
            string userId,
            string email,
            string mobilePhone,
            string fullname)
            => throw new NotImplementedException();
    }
}
