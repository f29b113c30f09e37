/*
 * Billing failure for a code that does not exist; it keeps the code in Code, though the warning
 * WriteToLog writes does not include it.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Platform.Billing.Exceptions
{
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
}
