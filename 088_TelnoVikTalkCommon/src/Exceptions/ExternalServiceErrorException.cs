/*
 * Exception for a failure in an outside service; every constructor hands its arguments straight to
 * TalkExceptionBase. The overloads vary by error code, details dictionary, inner exception, and
 * format string with parameters. Without an explicit log level, overloads that carry an error code
 * log at Trace and the message-only overload logs at Warning.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;

namespace TelnoVik.Talk.Common.Exceptions
{
    /// <summary>
    /// An outside service failed (HTTP 500). Same constructor shapes and default severities as BadRequestException.
    /// </summary>
    public class ExternalServiceErrorException : TalkExceptionBase
    {
        /// <summary>
        /// The only overload with both details and a format string.
        /// </summary>
        public ExternalServiceErrorException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// The only overload that carries an inner exception, for example the error raised by the
        /// failed call.
        /// </summary>
        public ExternalServiceErrorException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, Exception? innerException, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, innerException, formatString, formatParameters)
        {
        }

        public ExternalServiceErrorException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// Takes no error code but otherwise matches the overload above.
        /// </summary>
        public ExternalServiceErrorException(string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiMessage, logLevel, formatString, formatParameters)
        {
        }

        public ExternalServiceErrorException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel)
        {
        }

        public ExternalServiceErrorException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiMessage, logLevel)
        {
        }

        public ExternalServiceErrorException(string uiMessage, LogLevel logLevel)
            : base(uiMessage, logLevel)
        {
        }

        /// <summary>
        /// No log level is given, so Trace is used.
        /// </summary>
        public ExternalServiceErrorException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage)
            : base(uiErrorCode, uiErrorDetails, uiMessage, LogLevel.Trace)
        {
        }

        /// <summary>
        /// No log level is given, so Trace is used.
        /// </summary>
        public ExternalServiceErrorException(ErrorCode uiErrorCode, string uiMessage)
            : base(uiErrorCode, uiMessage, LogLevel.Trace)
        {
        }

        /// <summary>
        /// With only a message, Warning is used instead of the Trace used by the coded overloads.
        /// </summary>
        public ExternalServiceErrorException(string uiMessage)
            : base(uiMessage, LogLevel.Warning)
        {
        }
    }
}
