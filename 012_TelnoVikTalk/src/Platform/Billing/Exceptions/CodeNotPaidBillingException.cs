/*
 * Billing failure for an unpaid code; WriteToLog records a warning with this exception attached.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Platform.Billing.Exceptions
{
    public class CodeNotPaidBillingException : BillingException
    {
        public override void WriteToLog(ILogger logger)
        {
            logger.LogWarning(this, "Ошибка биллинга при активации домена. Счет не оплачен");
        }
    }
}
