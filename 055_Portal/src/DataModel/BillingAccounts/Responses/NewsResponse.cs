/*
 * Carries a list of account ids and an offset in two forms. The short form writes the same values
 * under the compact JSON keys accounts and last.
 */
using System;
using Newtonsoft.Json;

namespace Portal.DataModel.BillingAccounts.Responses
{
    public class NewsResponse
    {
        public Guid[] AccountIds { get; set; }

        public long LastOffset { get; set; }
    }

    public class NewsResponseShort
    {
        [JsonProperty(PropertyName = "accounts")]
        public Guid[] AccountIds { get; set; }

        [JsonProperty(PropertyName = "last")]
        public long LastOffset { get; set; }
    }
}
