/*
 * Billing failure for too many activation requests; unlike the code-state failures it is logged at
 * error level.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Platform.Billing.Exceptions
{
    public class TooManyActivationRequestsBillingException : BillingException
    {
        public override void WriteToLog(ILogger logger)
        {
            logger.LogError(this, "Ошибка биллинга при активации домена. Слишком много запросов");
        }
    }
}
