/*
 * Settings read by ApiClient: the default request content type, the response types to accept and
 * the debug switches. The Accept header string is built when PreferredResponseContentTypes is
 * assigned, not when it is read.
 */
using System.Linq;
using System.Net.Http.Headers;

namespace Kontur.Metrika.ApiClient
{
    public class ApiClientOptions
    {
        public ApiClientOptions()
        {
            PreferredResponseContentTypes = new[] {MediaTypes.Json};
            Debugging = new ApiClientDebuggingOptions();
            RequestDefaultContentType = MediaTypes.Json;
        }

        public MediaTypeHeaderValue RequestDefaultContentType { get; set; }

        public MediaTypeHeaderValue[] PreferredResponseContentTypes
        {
            get => preferredResponseContentTypes;
            set
            {
                // Order is kept: [json, ndjson] gives "application/json,application/x-ndjson".
                // Changing array elements after assignment does not update this string.
                acceptHeaderValue = string.Join(",", value.Select(x => x.ToString()));
                preferredResponseContentTypes = value;
            }
        }
        public ApiClientDebuggingOptions Debugging { get; }

        public string GetAcceptHeaderValue()
        {
            return acceptHeaderValue;
        }

        private MediaTypeHeaderValue[] preferredResponseContentTypes;
        private string acceptHeaderValue;
    }
}
