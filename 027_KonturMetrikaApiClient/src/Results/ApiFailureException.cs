/*
 * Exception that EnsureSuccess throws for failed results; it also keeps the protected
 * serialization constructor that [Serializable] exceptions use when they are restored.
 */
using System;
using System.Runtime.Serialization;

namespace Kontur.Metrika.ApiClient.Results
{
    [Serializable]
    public class ApiFailureException : Exception
    {
        public ApiFailureException(string message) : base(message)
        {
        }

        public ApiFailureException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected ApiFailureException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
