/*
 * Print task state from the service: id, status, optional progress, error details, result location
 * and MIME type.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace KE.API.FSprinterV3.TransportObjects
{
    public class PrintTask
    {
        public Guid TaskId { get; set; }

        /// <summary>
        /// Status travels as the enum member name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PrintStatus Status { get; set; }

        public decimal? Progress { get; set; }

        public ErrorInfo ErrorInfo { get; set; }

        public string ResultUri { get; set; }

        public string ResultMimeType { get; set; }
    }
}
