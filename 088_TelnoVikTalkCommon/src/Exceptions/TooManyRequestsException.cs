/*
 * Gives the too-many-requests case its own exception type with no state or logic of its own. Every
 * constructor forwards its arguments as they are to TalkExceptionBase, which stores the client
 * message, the optional code and details, and the log severity and template. The overloads differ
 * only in which parts are supplied. Where no LogLevel is passed, coded overloads use Trace and the
 * message-only overload uses Warning.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;

namespace TelnoVik.Talk.Common.Exceptions
{
    /// <summary>
    /// Too many requests (HTTP 429). Same constructor shapes and default severities as BadRequestException.
    /// </summary>
    public class TooManyRequestsException : TalkExceptionBase
    {
        public TooManyRequestsException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// This is the single overload that accepts an inner exception, and it accepts no details
        /// dictionary.
        /// </summary>
        public TooManyRequestsException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, Exception? innerException, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, innerException, formatString, formatParameters)
        {
        }

        public TooManyRequestsException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// UiErrorCode is left null here, so the log record shows a null errorCode property.
        /// </summary>
        public TooManyRequestsException(string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiMessage, logLevel, formatString, formatParameters)
        {
        }

        public TooManyRequestsException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel)
        {
        }

        public TooManyRequestsException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiMessage, logLevel)
        {
        }

        public TooManyRequestsException(string uiMessage, LogLevel logLevel)
            : base(uiMessage, logLevel)
        {
        }

        /// <summary>
        /// Defaults to Trace, so coded throttling errors log at the lowest severity unless told
        /// otherwise.
        /// </summary>
        public TooManyRequestsException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage)
            : base(uiErrorCode, uiErrorDetails, uiMessage, LogLevel.Trace)
        {
        }

        public TooManyRequestsException(ErrorCode uiErrorCode, string uiMessage)
            : base(uiErrorCode, uiMessage, LogLevel.Trace)
        {
        }

        /// <summary>
        /// An uncoded message defaults to Warning, which is higher than the Trace chosen by the
        /// coded shorthand overloads.
        /// </summary>
        public TooManyRequestsException(string uiMessage)
            : base(uiMessage, LogLevel.Warning)
        {
        }
    }
}
