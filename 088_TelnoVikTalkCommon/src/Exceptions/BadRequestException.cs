/*
 * Exception for a rejected request that carries a UI error code, an optional details dictionary, a
 * user-facing message and a log severity. It can also carry a structured log template with its
 * parameters, or an inner exception. Every constructor passes its arguments unchanged to
 * TalkExceptionBase. The only logic here is the severity chosen by the overloads that omit it.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;

namespace TelnoVik.Talk.Common.Exceptions
{
    public class BadRequestException : TalkExceptionBase
    {
        public BadRequestException(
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
        /// The only overload that takes an inner exception; it sits before the log template so the
        /// params array still comes last.
        /// </summary>
        public BadRequestException(
            ErrorCode uiErrorCode,
            string uiMessage,
            LogLevel logSeverity,
            Exception? innerException,
            string logMessageTemplate,
            params object?[] logMessageParameters)
            : base(uiErrorCode, uiMessage, logSeverity, innerException, logMessageTemplate, logMessageParameters)
        {
        }

        public BadRequestException(
            ErrorCode uiErrorCode,
            string uiMessage,
            LogLevel logSeverity,
            string logMessageTemplate,
            params object?[] logMessageParameters)
            : base(uiErrorCode, uiMessage, logSeverity, logMessageTemplate, logMessageParameters)
        {
        }

        /// <summary>
        /// Message-only overload with an explicit severity; no error code is passed to the base.
        /// </summary>
        public BadRequestException(
            string uiMessage,
            LogLevel logSeverity,
            string logMessageTemplate,
            params object?[] logMessageParameters)
            : base(uiMessage, logSeverity, logMessageTemplate, logMessageParameters)
        {
        }

        public BadRequestException(
            ErrorCode uiErrorCode,
            Dictionary<string, object?> uiErrorDetails,
            string uiMessage,
            LogLevel logSeverity)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logSeverity)
        {
        }

        public BadRequestException(ErrorCode uiErrorCode, string uiMessage, LogLevel logSeverity)
            : base(uiErrorCode, uiMessage, logSeverity)
        {
        }

        public BadRequestException(string uiMessage, LogLevel logSeverity)
            : base(uiMessage, logSeverity)
        {
        }

        /// <summary>
        /// This and the next overload supply Trace when no severity is given, as long as an error
        /// code is present.
        /// </summary>
        public BadRequestException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage)
            : base(uiErrorCode, uiErrorDetails, uiMessage, LogLevel.Trace)
        {
        }

        public BadRequestException(ErrorCode uiErrorCode, string uiMessage)
            : base(uiErrorCode, uiMessage, LogLevel.Trace)
        {
        }

        /// <summary>
        /// Without an error code the default severity is Warning rather than Trace, so a bare
        /// message is logged at a higher level.
        /// </summary>
        public BadRequestException(string uiMessage)
            : base(uiMessage, LogLevel.Warning)
        {
        }
    }
}
