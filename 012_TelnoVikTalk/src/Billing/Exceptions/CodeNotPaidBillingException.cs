/*
 * Error for an unpaid invoice, logged as a warning with the exception attached.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Billing.Exceptions;

public class CodeNotPaidBillingException : BillingException
{
    public override void WriteToLog(ILogger logger)
    {
        logger.LogWarning(this, "Ошибка биллинга при активации домена. Счет не оплачен");
    }
}
