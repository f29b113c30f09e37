/*
 * Marks a request without a valid sign-in with its own exception type and adds no members beyond
 * constructors. Each constructor passes its arguments unchanged to TalkExceptionBase, which keeps
 * the client-facing message, the optional error code and details, and the severity, template and
 * parameters for the log. The overloads differ only in which of these the caller supplies.
 * Overloads without a LogLevel default to Trace when a code is given and to Warning when only a
 * message is.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;

namespace TelnoVik.Talk.Common.Exceptions
{
    /// <summary>
    /// No valid sign-in (HTTP 401). Same constructor shapes and default severities as BadRequestException.
    /// </summary>
    public class UnauthenticatedAccessException : TalkExceptionBase
    {
        public UnauthenticatedAccessException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// This is the only overload that keeps an inner exception, and it has no details
        /// parameter.
        /// </summary>
        public UnauthenticatedAccessException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, Exception? innerException, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, innerException, formatString, formatParameters)
        {
        }

        public UnauthenticatedAccessException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// With no error code, UiErrorCode is null and the logged errorCode property is null too.
        /// </summary>
        public UnauthenticatedAccessException(string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiMessage, logLevel, formatString, formatParameters)
        {
        }

        public UnauthenticatedAccessException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel)
        {
        }

        public UnauthenticatedAccessException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiMessage, logLevel)
        {
        }

        public UnauthenticatedAccessException(string uiMessage, LogLevel logLevel)
            : base(uiMessage, logLevel)
        {
        }

        /// <summary>
        /// Defaults to Trace, so a coded sign-in failure logs at the lowest severity unless a level
        /// is passed.
        /// </summary>
        public UnauthenticatedAccessException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage)
            : base(uiErrorCode, uiErrorDetails, uiMessage, LogLevel.Trace)
        {
        }

        public UnauthenticatedAccessException(ErrorCode uiErrorCode, string uiMessage)
            : base(uiErrorCode, uiMessage, LogLevel.Trace)
        {
        }

        /// <summary>
        /// A message alone logs at Warning, which is above the Trace of the coded overloads.
        /// </summary>
        public UnauthenticatedAccessException(string uiMessage)
            : base(uiMessage, LogLevel.Warning)
        {
        }
    }
}
