// TelnoVik.LIT.KELite.Core.Service.KELiteApi: the KELite API's clients (part 098) the program works through: signed in as an
// account (or with a certificate that is not an account's yet), or without signing in for what needs no account.
using Kontur.KELite.Api.Client;
using TelnoVik.LIT.Cryptography;
using TelnoVik.LIT.KELite.Core.Data;

namespace TelnoVik.LIT.KELite.Core.Service.KELiteApi
{
    public interface IKELiteApiClientFactory
    {
        /// <summary>A client of the account's server, signed in with the account's certificate.</summary>
        IKELiteApiClient CreateFor(IAccount account);

        /// <summary>A client of the server, signed in with the certificate.</summary>
        IKELiteApiClient CreateFor(string serverName, Certificate certificate);
    }

    public interface IKELiteApiClientWithoutAuthenticationProvider
    {
        /// <summary>The client of the server (none names the one of the settings); one a server.</summary>
        IKELiteApiClient GetOrCreate(string serverName);
    }

    /// <summary>A document whose decrypted content the program sends to the service (as the account's opportunities ask).</summary>
    public interface IHasDecryptedContentSentSign
    {
        bool HasDecryptedContentSent { get; set; }
    }
}
