/*
 * Billing infrastructure failure, logged as an error with the exception's Message passed as a
 * structured field.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Billing.Exceptions;

public class InfrastructureBillingException : BillingException
{
    public override void WriteToLog(ILogger logger)
    {
        logger.LogError(this, "Инфраструктурная ошибка биллинга при активации домена, errorMessage={errorMessage}", Message);
    }
}
