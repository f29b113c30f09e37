/*
 * Error for too many activation requests, logged at error level instead of warning.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Billing.Exceptions;

public class TooManyActivationRequestsBillingException : BillingException
{
    public override void WriteToLog(ILogger logger)
    {
        logger.LogError(this, "Ошибка биллинга при активации домена. Слишком много запросов");
    }
}
