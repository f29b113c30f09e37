/*
 * Error for an expired code, logged as a warning with the exception attached.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Billing.Exceptions;

public class CodeExpiredBillingException : BillingException
{
    public override void WriteToLog(ILogger logger)
    {
        logger.LogWarning(this, "Ошибка биллинга при активации домена. Срок действия истек");
    }
}
