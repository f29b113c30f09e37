/*
 * Signals that a requested entity is absent and adds nothing beyond the type itself. All
 * constructors forward their arguments as given to TalkExceptionBase, which holds the client
 * message, the optional code and details, the severity and the log template. Callers pick an
 * overload by which of these parts they have. Without an explicit LogLevel, the overloads with an
 * error code log at Trace and the message-only overload logs at Warning.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;

namespace TelnoVik.Talk.Common.Exceptions
{
    /// <summary>
    /// The entity asked for does not exist (HTTP 404). Same constructor shapes and default severities as BadRequestException.
    /// </summary>
    public class NotFoundException : TalkExceptionBase
    {
        public NotFoundException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// This is the one overload that keeps an inner exception, and it accepts no details
        /// dictionary.
        /// </summary>
        public NotFoundException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, Exception? innerException, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, innerException, formatString, formatParameters)
        {
        }

        public NotFoundException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// No error code is set here, so UiErrorCode is null and the log gets a null errorCode
        /// property.
        /// </summary>
        public NotFoundException(string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiMessage, logLevel, formatString, formatParameters)
        {
        }

        public NotFoundException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel)
        {
        }

        public NotFoundException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiMessage, logLevel)
        {
        }

        public NotFoundException(string uiMessage, LogLevel logLevel)
            : base(uiMessage, logLevel)
        {
        }

        /// <summary>
        /// Defaults to Trace, so a coded not-found logs at the lowest severity unless a level is
        /// given.
        /// </summary>
        public NotFoundException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage)
            : base(uiErrorCode, uiErrorDetails, uiMessage, LogLevel.Trace)
        {
        }

        public NotFoundException(ErrorCode uiErrorCode, string uiMessage)
            : base(uiErrorCode, uiMessage, LogLevel.Trace)
        {
        }

        /// <summary>
        /// Defaults to Warning for an uncoded message, which is higher than Trace.
        /// </summary>
        public NotFoundException(string uiMessage)
            : base(uiMessage, LogLevel.Warning)
        {
        }
    }
}
