/*
 * User-specific bad-request exception logged at Warning level; the same message text serves as
 * both the exception message and the log template, filled from messageParams, with an optional
 * error code.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Platform.Users.Exception
{
    public class UserBadRequestException : BadRequestException
    {
        public UserBadRequestException(string code, string message, params object[] messageParams)
            : base(code, message, LogLevel.Warning, message, messageParams)
        {
        }

        public UserBadRequestException(string message, params object[] messageParams)
            : base(message, LogLevel.Warning, message, messageParams)
        {
        }
    }
}
