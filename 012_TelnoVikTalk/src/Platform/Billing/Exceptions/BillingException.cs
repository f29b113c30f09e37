/*
 * Base for billing exceptions; each subclass decides how, and at which level, it logs itself.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Platform.Billing.Common.Domain;
using TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

namespace TelnoVik.Talk.Platform.Billing.Exceptions
{
    public abstract class BillingException : Exception
    {
        public abstract void WriteToLog(ILogger logger);
    }
}
