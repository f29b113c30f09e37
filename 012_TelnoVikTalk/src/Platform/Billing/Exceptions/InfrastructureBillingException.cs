/*
 * Billing infrastructure failure, logged at error level with the exception's Message passed as the
 * errorMessage template value.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Platform.Billing.Exceptions
{
    public class InfrastructureBillingException : BillingException
    {
        public override void WriteToLog(ILogger logger)
        {
            logger.LogError(this, "Инфраструктурная ошибка биллинга при активации домена, errorMessage={errorMessage}", Message);
        }
    }
}
