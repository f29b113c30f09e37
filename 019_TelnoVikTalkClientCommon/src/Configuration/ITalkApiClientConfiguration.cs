/*
 * Per-call settings a sender takes: base Uri, auth token and its type, optional timeout; only the
 * two switches are settable.
 */
using System;

namespace TelnoVik.Talk.Client.Common.Configuration
{
    public interface ITalkApiClientConfiguration
    {
        Uri Url { get; }
        string AuthToken { get; }
        AuthTokenType AuthTokenType { get; }
        TimeSpan? Timeout { get; }
        bool IgnoreCertificateValidation { get; set; }
        bool UseWebProxy { get; set; }
    }
}
