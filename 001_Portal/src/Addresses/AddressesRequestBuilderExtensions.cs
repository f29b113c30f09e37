/*
 * Extension methods that add query parameters to a RequestBuilder. One writes the suggest-by-FIAS
 * options and the other a version date formatted by DateFormatter. Both return the builder
 * unchanged when the request is null, so they can sit inside a call chain.
 */
using System.Linq;
using Portal.ClientEx.Common.ClusterClient;
using Portal.Common;
using Portal.DataModel;

namespace Portal.Addresses
{
    internal static class AddressesRequestBuilderExtensions
    {
        public static RequestBuilder SetSuggestByFiasRequest(this RequestBuilder builder, SuggestByFiasRequest request)
        {
            if (request is null) return builder;

            if (request.ParentFiasId != null)
                builder.AppendToQuery("parentFiasId", request.ParentFiasId.Value);
            builder.AppendToQuery("prefix", request.Prefix);
            if (request.Limit != null)
                builder.AppendToQuery("limit", request.Limit.Value);
            // A null or empty level array adds no parameter; otherwise the levels are formatted
            // with "G", joined by commas and wrapped in brackets, so two levels give "[a,b]".
            if (request.DesiredAoLevels != null && request.DesiredAoLevels.Length > 0)
                builder.AppendToQuery("desiredAoLevels",
                    $"[{string.Join(",", request.DesiredAoLevels.Select(l => l.ToString("G")))}]");

            return builder;
        }

        public static RequestBuilder SetVersion(this RequestBuilder builder, RequestWithVersion request)
        {
            // A request with no version value adds nothing.
            if (request == null || !request.Version.HasValue)
                return builder;
            return builder.AppendToQuery("version", DateFormatter.FormatDate(request.Version.Value));
        }
    }
}
