/*
 * Gives the payment-required case its own exception type with no added state. Each constructor
 * hands its arguments unchanged to TalkExceptionBase, which records the client message, the
 * optional error code and details, and the log severity and template. The overloads differ only in
 * which parts are passed. The three that omit a LogLevel fill it in: Trace when there is an error
 * code, Warning when only a message is given.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;

namespace TelnoVik.Talk.Common.Exceptions
{
    /// <summary>
    /// The feature needs payment (HTTP 402). Same constructor shapes and default severities as BadRequestException.
    /// </summary>
    public class PaymentRequiredException : TalkExceptionBase
    {
        public PaymentRequiredException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// Only this overload passes an inner exception on, and it does so without a details
        /// dictionary.
        /// </summary>
        public PaymentRequiredException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, Exception? innerException, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, innerException, formatString, formatParameters)
        {
        }

        public PaymentRequiredException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// With no error code, UiErrorCode remains null and the logged errorCode property is null.
        /// </summary>
        public PaymentRequiredException(string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiMessage, logLevel, formatString, formatParameters)
        {
        }

        public PaymentRequiredException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel)
        {
        }

        public PaymentRequiredException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiMessage, logLevel)
        {
        }

        public PaymentRequiredException(string uiMessage, LogLevel logLevel)
            : base(uiMessage, logLevel)
        {
        }

        /// <summary>
        /// Defaults to Trace, so coded errors log at the lowest severity unless a level is
        /// supplied.
        /// </summary>
        public PaymentRequiredException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage)
            : base(uiErrorCode, uiErrorDetails, uiMessage, LogLevel.Trace)
        {
        }

        public PaymentRequiredException(ErrorCode uiErrorCode, string uiMessage)
            : base(uiErrorCode, uiMessage, LogLevel.Trace)
        {
        }

        /// <summary>
        /// With only a message the severity is Warning, above the Trace of the coded shorthand
        /// overloads.
        /// </summary>
        public PaymentRequiredException(string uiMessage)
            : base(uiMessage, LogLevel.Warning)
        {
        }
    }
}
