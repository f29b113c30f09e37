/*
 * Carries one service error in two views: a message, optional code and details for the client, and
 * a severity, template and parameters for the log. Every public constructor funnels into one
 * private constructor, which also stamps a fresh id. Subclasses only forward to these
 * constructors. Code that logs the error later hands a LogRecordBuilder to AddLogRecordInfoTo,
 * which adds the template and the id, code and details, so the id a client sees matches the logged
 * record.
 */
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Log;

namespace TelnoVik.Talk.Common.Exceptions
{
    /// <summary>
    /// Base of the Talk errors: a message and optional code/details for the client, and a severity,
    /// template and parameters for the log. Id ties the client's error to the log record.
    /// </summary>
    public class TalkExceptionBase : Exception
    {
        /// <summary>
        /// This is null when a constructor without a template was used, and AddLogRecordInfoTo then
        /// adds no message.
        /// </summary>
        private readonly string _formatString;
        private readonly object?[] _formatParameters;

        /// <summary>
        /// uiMessage becomes Exception.Message. The inner exception arrives only through the public
        /// overload that takes one, and every other overload passes null.
        /// </summary>
        private TalkExceptionBase(
            ErrorCode? uiErrorCode,
            Dictionary<string, object?>? uiErrorDetails,
            string uiMessage,
            LogLevel logLevel,
            Exception? innerException,
            string? formatString,
            params object?[] formatParameters)
            : base(uiMessage, innerException)
        {
            // A new GUID is made per instance, so two throws of the same error get different ids.
            Id = Guid.NewGuid().ToString();
            UiErrorCode = uiErrorCode;
            UiErrorDetails = uiErrorDetails;
            LogSeverity = logLevel;
            _formatString = formatString;
            // An explicit null params array is replaced with an empty one, so AddMessage never
            // receives null parameters.
            _formatParameters = formatParameters ?? Array.Empty<object>();
        }

        /// <summary>
        /// The (Exception?)null casts in these calls keep them bound to the private constructor,
        /// since a bare null could also fill the string template slot of a public overload.
        /// </summary>
        public TalkExceptionBase(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : this(uiErrorCode, uiErrorDetails, uiMessage, logLevel, (Exception?)null, formatString, formatParameters)
        {
        }

        public TalkExceptionBase(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, Exception? innerException, string formatString, params object?[] formatParameters)
            : this(uiErrorCode, null, uiMessage, logLevel, innerException, formatString, formatParameters)
        {
        }

        public TalkExceptionBase(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : this(uiErrorCode, null, uiMessage, logLevel, (Exception?)null, formatString, formatParameters)
        {
        }

        public TalkExceptionBase(string uiMessage, LogLevel logLevel, string formatString, params object?[] formatParameters)
            : this(null, null, uiMessage, logLevel, (Exception?)null, formatString, formatParameters)
        {
        }

        /// <summary>
        /// Overloads without a template pass a null template and no params arguments, which gives
        /// an empty parameter array.
        /// </summary>
        public TalkExceptionBase(ErrorCode uiErrorCode, Dictionary<string, object?> uiErrorDetails, string uiMessage, LogLevel logLevel)
            : this(uiErrorCode, uiErrorDetails, uiMessage, logLevel, (Exception?)null, (string?)null)
        {
        }

        public TalkExceptionBase(ErrorCode uiErrorCode, string uiMessage, LogLevel logLevel)
            : this(uiErrorCode, null, uiMessage, logLevel, (Exception?)null, (string?)null)
        {
        }

        public TalkExceptionBase(string uiMessage, LogLevel logLevel)
            : this(null, null, uiMessage, logLevel, (Exception?)null, (string?)null)
        {
        }

        public string Id { get; }
        public ErrorCode? UiErrorCode { get; }
        public Dictionary<string, object?>? UiErrorDetails { get; }
        public LogLevel LogSeverity { get; }

        /// <summary>
        /// Adds the log template (or the message when there is none) and the error's id, code and
        /// details to the record.
        /// </summary>
        public virtual void AddLogRecordInfoTo(LogRecordBuilder builder)
        {
            // An empty template is skipped as well, so without one this method adds no message,
            // only the properties below.
            if (!string.IsNullOrEmpty(_formatString))
                builder.AddMessage(_formatString, _formatParameters);
            // errorCode and errorDetails are added even when absent, as null values. The code is
            // passed through ToString.
            builder.AddProperty("exceptionId", Id)
                   .AddProperty("errorCode", UiErrorCode?.ToString())
                   .AddProperty("errorDetails", UiErrorDetails);
        }
    }
}
