/*
 * Marks a request that cannot be carried out in the current state with a dedicated exception type
 * that holds nothing extra. All constructors forward their arguments unchanged to
 * TalkExceptionBase, which stores the message, code and details shown to the client, and the
 * severity, template and parameters used in the log. Overloads differ only in which parts are
 * supplied. The three without a LogLevel choose Trace when an error code is present and Warning
 * for a message alone.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;

namespace TelnoVik.Talk.Common.Exceptions
{
    /// <summary>
    /// The request is valid but cannot be carried out in the current state (HTTP 422). Same constructor shapes and default severities as BadRequestException.
    /// </summary>
    public class UnprocessableEntityException : TalkExceptionBase
    {
        public UnprocessableEntityException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// This is the only overload that keeps an inner exception; details cannot be passed
        /// alongside it.
        /// </summary>
        public UnprocessableEntityException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, Exception? innerException, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, innerException, formatString, formatParameters)
        {
        }

        public UnprocessableEntityException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// The template still reaches the log, but UiErrorCode stays null and is logged as a null
        /// errorCode property.
        /// </summary>
        public UnprocessableEntityException(string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiMessage, logLevel, formatString, formatParameters)
        {
        }

        public UnprocessableEntityException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel)
        {
        }

        public UnprocessableEntityException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiMessage, logLevel)
        {
        }

        public UnprocessableEntityException(string uiMessage, LogLevel logLevel)
            : base(uiMessage, logLevel)
        {
        }

        /// <summary>
        /// Defaults to Trace, so the details reach the client while the log entry stays at the
        /// lowest severity.
        /// </summary>
        public UnprocessableEntityException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage)
            : base(uiErrorCode, uiErrorDetails, uiMessage, LogLevel.Trace)
        {
        }

        public UnprocessableEntityException(ErrorCode uiErrorCode, string uiMessage)
            : base(uiErrorCode, uiMessage, LogLevel.Trace)
        {
        }

        /// <summary>
        /// Defaults to Warning for a message with no code, which is higher than the Trace used
        /// above.
        /// </summary>
        public UnprocessableEntityException(string uiMessage)
            : base(uiMessage, LogLevel.Warning)
        {
        }
    }
}
