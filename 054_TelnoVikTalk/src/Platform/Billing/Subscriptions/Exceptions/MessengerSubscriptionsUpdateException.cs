/*
 * Reports a rejected change to manual Messenger subscriptions as a bad request logged at Warning
 * level. The message is passed to the base constructor twice.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Exceptions;

public class MessengerSubscriptionsUpdateException : BadRequestException
{
    public MessengerSubscriptionsUpdateException(ErrorCode errorCode, string message)
        : base(errorCode, message, logSeverity: LogLevel.Warning, message)
    {
    }
}
