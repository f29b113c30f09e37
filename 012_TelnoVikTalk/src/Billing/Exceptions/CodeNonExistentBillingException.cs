/*
 * Error for an unknown code. It keeps that code, but the message written by WriteToLog does not
 * include it.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Billing.Exceptions;

public class CodeNonExistentBillingException : BillingException
{
    public CodeNonExistentBillingException(string code)
    {
        Code = code;
    }

    public string Code { get; private set; }

    public override void WriteToLog(ILogger logger)
    {
        logger.LogWarning(this, "Ошибка биллинга при активации домена. Код не существует");
    }
}
