/*
 * Exception for creating an entity that already exists; every constructor passes its arguments
 * directly to TalkExceptionBase. The overloads differ in whether they take an error code, a
 * details dictionary, an inner exception, and a format string with parameters. When no log level
 * is given, overloads with an error code log at Trace and the message-only overload logs at
 * Warning.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;

namespace TelnoVik.Talk.Common.Exceptions
{
    /// <summary>
    /// The entity to create already exists (HTTP 409). Same constructor shapes and default severities as BadRequestException.
    /// </summary>
    public class EntityAlreadyExistsException : TalkExceptionBase
    {
        /// <summary>
        /// This is the only overload that takes both a details dictionary and a format string.
        /// </summary>
        public EntityAlreadyExistsException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// This is the only overload that takes an inner exception.
        /// </summary>
        public EntityAlreadyExistsException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, Exception? innerException, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, innerException, formatString, formatParameters)
        {
        }

        public EntityAlreadyExistsException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiErrorCode, uiMessage, logLevel, formatString, formatParameters)
        {
        }

        /// <summary>
        /// The same as the previous overload, but without an error code.
        /// </summary>
        public EntityAlreadyExistsException(string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : base(uiMessage, logLevel, formatString, formatParameters)
        {
        }

        public EntityAlreadyExistsException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiErrorDetails, uiMessage, logLevel)
        {
        }

        public EntityAlreadyExistsException(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel)
            : base(uiErrorCode, uiMessage, logLevel)
        {
        }

        public EntityAlreadyExistsException(string uiMessage, LogLevel logLevel)
            : base(uiMessage, logLevel)
        {
        }

        /// <summary>
        /// No log level is given, so this overload uses Trace.
        /// </summary>
        public EntityAlreadyExistsException(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage)
            : base(uiErrorCode, uiErrorDetails, uiMessage, LogLevel.Trace)
        {
        }

        /// <summary>
        /// No log level is given, so this overload uses Trace.
        /// </summary>
        public EntityAlreadyExistsException(ErrorCode uiErrorCode, string uiMessage)
            : base(uiErrorCode, uiMessage, LogLevel.Trace)
        {
        }

        /// <summary>
        /// With only a message, this overload uses Warning instead of the Trace used by the coded
        /// overloads.
        /// </summary>
        public EntityAlreadyExistsException(string uiMessage)
            : base(uiMessage, LogLevel.Warning)
        {
        }
    }
}
