/*
 * Adds a query parameter only when its value is non-null; otherwise it returns the builder
 * unchanged, so calls can still be chained.
 */
#nullable enable

using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Extensions
{
    internal static class QueryParameterExtensions
    {
        public static IRequestBuilder TryAddNullableQueryParameter<T>(this IRequestBuilder builder, string key, T? value)
            where T : struct
        {
            if(value == null) return builder;
            // The struct overload passes the unwrapped Value, not the nullable wrapper.
            return builder.AddQueryParameter(key, value.Value);
        }

        public static IRequestBuilder TryAddNullableQueryParameter<T>(this IRequestBuilder builder, string key, T? value)
            where T : class
        {
            if(value == null) return builder;
            return builder.AddQueryParameter(key, value);
        }
    }
}
