/*
 * Error for when the account's product and the code's product differ, logged as a warning.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Billing.Exceptions;

public class WrongRecipientBillingException : BillingException
{
    public override void WriteToLog(ILogger logger)
    {
        logger.LogWarning(this, "Ошибка биллинга при активации домена. Продукт ЛС и продукт кода не совпадают");
    }
}
