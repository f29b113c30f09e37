/*
 * Error reply for certificate authentication. It holds a code and the chain status as
 * X509ChainStatusFlags, whose bits can combine. Message and TrustedThumbprints are omitted from
 * JSON when they are null.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;

namespace Portal.Auth
{
    public class AuthByCertErrorResponse
    {
        public AuthByCertError Code;
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Message;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IList<string> TrustedThumbprints;
        public X509ChainStatusFlags? AggregateChainStatus;
    }
}
