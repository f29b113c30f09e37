/*
 * Exception carrying a UI error code, an optional details dictionary, a user-facing message, a log
 * severity and an optional structured log template. Each constructor forwards these unchanged to
 * TalkExceptionBase. Unlike the bad-request exception, it has no overload taking an inner
 * exception.
 */
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;

namespace TelnoVik.Talk.Common.Exceptions
{
    public class ConflictException : TalkExceptionBase
    {
        public ConflictException(
            ErrorCode uiErrorCode,
            Dictionary<string, object?> uiErrorDetails,
            string uiMessage,
            LogLevel logSeverity,
            string logMessageTemplate,
            params object?[] logMessageParameters)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logSeverity, logMessageTemplate, logMessageParameters)
        {
        }

        /// <summary>
        /// Same as the first overload but without a details dictionary.
        /// </summary>
        public ConflictException(
            ErrorCode uiErrorCode,
            string uiMessage,
            LogLevel logSeverity,
            string logMessageTemplate,
            params object?[] logMessageParameters)
            : base(uiErrorCode, uiMessage, logSeverity, logMessageTemplate, logMessageParameters)
        {
        }

        public ConflictException(
            string uiMessage,
            LogLevel logSeverity,
            string logMessageTemplate,
            params object?[] logMessageParameters)
            : base(uiMessage, logSeverity, logMessageTemplate, logMessageParameters)
        {
        }

        public ConflictException(
            ErrorCode uiErrorCode,
            Dictionary<string, object?> uiErrorDetails,
            string uiMessage,
            LogLevel logSeverity)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logSeverity)
        {
        }

        public ConflictException(ErrorCode uiErrorCode, string uiMessage, LogLevel logSeverity)
            : base(uiErrorCode, uiMessage, logSeverity)
        {
        }

        public ConflictException(string uiMessage, LogLevel logSeverity)
            : base(uiMessage, logSeverity)
        {
        }

        /// <summary>
        /// When the severity is omitted, overloads with an error code default to Trace, as does the
        /// next one.
        /// </summary>
        public ConflictException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage)
            : base(uiErrorCode, uiErrorDetails, uiMessage, LogLevel.Trace)
        {
        }

        public ConflictException(ErrorCode uiErrorCode, string uiMessage)
            : base(uiErrorCode, uiMessage, LogLevel.Trace)
        {
        }

        /// <summary>
        /// The message-only overload defaults to Warning instead, so a conflict without an error
        /// code is logged at a higher level.
        /// </summary>
        public ConflictException(string uiMessage)
            : base(uiMessage, LogLevel.Warning)
        {
        }
    }
}
