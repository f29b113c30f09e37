/*
 * Copies selected headers from an HTTP result into a dictionary keyed by header, keeping only
 * non-blank values; a result without headers gives an empty dictionary.
 */
using System;
using System.Collections.Generic;
using KE.API.Tools.Http;

namespace KE.API.ExternDocflowServiceV2
{
    public class CheckTaskResponseHeadersExtractor : ICheckTaskResponseHeadersExtractor
    {
        public IDictionary<HttpResponseHeader, string> ExtractFrom(HttpResult httpResult)
        {
            if (httpResult == null)
                throw new ArgumentNullException("httpResult");

            if (httpResult.ResponseHeaders == null || httpResult.ResponseHeaders.Count == 0)
                return new Dictionary<HttpResponseHeader, string>();

            var result = new Dictionary<HttpResponseHeader, string>();
            foreach (var headerToExtract in headersToExtract)
            {
                // Headers are looked up by Name; values that come back null, empty or whitespace
                // are left out of the result.
                var extractedHeaderValue = httpResult.ResponseHeaders[headerToExtract.Name];
                if (!string.IsNullOrWhiteSpace(extractedHeaderValue))
                    result[headerToExtract] = extractedHeaderValue;
            }
            return result;
        }

        /// <summary>
        /// Only the trace-id header is listed; adding entries here extends the extraction.
        /// </summary>
        private readonly HttpResponseHeader[] headersToExtract = new HttpResponseHeader[]
            {
                HttpResponseHeader.XKonturTraceId
            };
    }
}
