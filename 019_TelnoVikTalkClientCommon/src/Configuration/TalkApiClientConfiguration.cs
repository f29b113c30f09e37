/*
 * Immutable-by-constructor settings for calling a Talk API: the service address, the credential
 * and its kind, an optional timeout, and two switches for certificate checking and proxy use that
 * stay settable after construction.
 */
using TelnoVik.Talk.Common.CodeAnalyzers.Abstractions;

namespace TelnoVik.Talk.Client.Common.Configuration;

[AllowMutable]
public class TalkApiClientConfiguration : ITalkApiClientConfiguration
{
    /// <summary>
    /// Url must be non-null, and authToken must be non-null unless authTokenType is Anonymous. For
    /// Anonymous, AuthToken is never assigned, so passing "abc" with Anonymous still leaves
    /// AuthToken null.
    /// </summary>
    public TalkApiClientConfiguration(Uri url, string? authToken, AuthTokenType authTokenType, TimeSpan? timeout, bool ignoreCertificateValidation = false, bool useWebProxy = false)
    {
        Url = url ?? throw new ArgumentNullException(nameof(url), "Не указан url api сервиса.");
        if (authTokenType != AuthTokenType.Anonymous)
            AuthToken = authToken ?? throw new ArgumentNullException(nameof(authToken), "Не указан ключ api сервиса.");
        AuthTokenType = authTokenType;
        Timeout = timeout;
        IgnoreCertificateValidation = ignoreCertificateValidation;
        UseWebProxy = useWebProxy;
    }

    public Uri Url { get; }
    
    public string? AuthToken { get; }
    
    public AuthTokenType AuthTokenType { get; }

    public TimeSpan? Timeout { get; }

    public bool IgnoreCertificateValidation { get; set; }
    
    public bool UseWebProxy { get; set; }
}
