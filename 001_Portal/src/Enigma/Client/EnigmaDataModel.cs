// Request and response types the Portal clients use that no part holds; written from the clients' calls.

namespace Portal.DataModel.Enigma.Responses
{
    public class CertificatesFromEnvelopedCms
    {
    }

    public class ComputeHashResponse
    {
    }

    public class DecryptTaskResponse
    {
    }

    public class EncryptTaskResponse
    {
    }

    public class ExtendedVerifySignatureResponse
    {
    }

    public class GetCertificateFromSignatureResponse
    {
    }

    public class GetXmlTemplateWithDataForSignDriveResponse
    {
    }

    public class GetXmlTemplateWithDataForSignResponse
    {
    }

    public class RawSignHashResponse
    {
    }

    public class RawSignResponse
    {
    }

    public enum CryptTaskState
    {
    }

}

namespace Portal.DataModel.Enigma.Requests
{
    public enum HashAlgorithm
    {
        GOST_R3411,
        GOST_R3411_12_256,
        GOST_R3411_12_512
    }

}
