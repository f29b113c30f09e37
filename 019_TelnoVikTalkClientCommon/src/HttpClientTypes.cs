/*
 * Names of the HttpClient registrations made in TalkClientCommonModule, which resolve proxy use
 * and certificate checking by name.
 */
namespace TelnoVik.Talk.Client.Common;

public static class HttpClientTypes
{
    public const string NoValidateServerCertificate = "NoValidateServerCertificate";

    public static class WithProxy
    {
        public const string NoValidateServerCertificate = "WithProxy.NoValidateServerCertificate";
        public const string ValidateServerCertificate = "WithProxy.ValidateServerCertificate";
    }
}
