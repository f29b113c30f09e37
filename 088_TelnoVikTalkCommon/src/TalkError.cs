/*
 * API error model with an id, a type and a message, plus optional subtype, code, details and
 * exception text set at initialization.
 */
using System;
using System.Collections.Generic;

namespace TelnoVik.Talk.Common
{
    public class TalkError : ITalkApiError
    {
        public TalkError(string id, string type, string errorMessage)
        {
            ErrorId = id;
            ErrorType = type;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Generates a new random GUID string as the error id for each instance.
        /// </summary>
        public TalkError(string type, string errorMessage)
            : this(Guid.NewGuid().ToString(), type, errorMessage)
        {
        }

        public string ErrorId { get; }
        public string ErrorType { get; }
        public string? ErrorSubType { get; init; }
        public string? ErrorCode { get; init; }
        public string ErrorMessage { get; }
        public Dictionary<string, object>? ErrorDetails { get; init; }
        public string Exception { get; init; }
    }
}
