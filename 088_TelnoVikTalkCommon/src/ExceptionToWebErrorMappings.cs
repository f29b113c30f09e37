/*
 * Maps exceptions to an HTTP status code and a flag for whether the exception message should be
 * shown. Lookups match the exact exception type, optionally narrowed to one exact message. Keys
 * are "TypeFullName$message", or "TypeFullName$" for a type-wide entry. The static constructor
 * seeds the defaults, and Map<T> lets other code add more.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace TelnoVik.Talk.Common
{
    public static class ExceptionToWebErrorMappings
    {
        private static readonly Dictionary<string, (HttpStatusCode statusCode, bool includeMessage)> WebErrorMappings;

        static ExceptionToWebErrorMappings()
        {
            WebErrorMappings = new Dictionary<string, (HttpStatusCode statusCode, bool includeMessage)>();

            // Matching uses the runtime type's exact full name, so derived types such as
            // ArgumentNullException need their own entries.
            Map<UnauthorizedAccessException>(HttpStatusCode.Forbidden, true);
            Map<ArgumentException>(HttpStatusCode.BadRequest, true);
            Map<ArgumentNullException>(HttpStatusCode.BadRequest, true);
            Map<TimeoutException>(HttpStatusCode.RequestTimeout, true);

            // Registered by full type name, so the Kestrel type does not need to be referenced
            // here. This mapping applies only when the message equals the given text exactly.
            Map("Microsoft.AspNetCore.Server.Kestrel.Core.BadHttpRequestException", HttpStatusCode.BadRequest, true, "Unexpected end of request content.");
            // Only an InvalidOperationException with exactly this message maps to 400. Other
            // InvalidOperationExceptions get no mapping.
            Map<InvalidOperationException>(HttpStatusCode.BadRequest, true, "Response Content-Length mismatch: too few bytes written (0 of 1).");
        }

        public static void Map<T>(HttpStatusCode statusCode, bool includeMessage = false, string? errorMessage = null)
            where T : Exception
        {
            // Dictionary.Add throws ArgumentException if the same type and message are mapped
            // twice.
            WebErrorMappings.Add(GetKey<T>(errorMessage), (statusCode, includeMessage));
        }

        private static void Map(string exceptionTypeFullName, HttpStatusCode statusCode, bool includeMessage = false, string? errorMessage = null)
        {
            WebErrorMappings.Add(GetKey(exceptionTypeFullName, errorMessage), (statusCode, includeMessage));
        }

        public static bool ContainsMappingFor(Exception exception)
        {
            return TryGetMappingFor(exception, out _);
        }

        public static bool TryGetMappingFor(Exception exception, out (HttpStatusCode statusCode, bool includeMessage) mapping)
        {
            // The message-specific key is tried first, then the type-wide key. That is why a
            // message-specific entry can override a type-wide one.
            return WebErrorMappings.TryGetValue(GetKey(exception, true), out mapping)
                   || WebErrorMappings.TryGetValue(GetKey(exception, false), out mapping);
        }

        private static string GetKey(Exception exception, bool useMessage)
        {
            var message = useMessage ? exception.Message : null;
            return GetKey(exception.GetType().FullName!, message);
        }

        private static string GetKey<T>(string? message = null)
            where T : Exception
        {
            return GetKey(typeof(T).FullName!, message);
        }

        private static string GetKey(string exceptionTypeFullName, string? message = null)
        {
            return exceptionTypeFullName + '$' + message;
        }
    }
}
