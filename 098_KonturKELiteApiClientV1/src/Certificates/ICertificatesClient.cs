using System;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.V1.Common.POCOs;

namespace Kontur.KELite.Api.Client.V1.Certificates
{
    /// <summary>
    /// What CertificatesClient does, as its callers use it.
    /// </summary>
    public interface ICertificatesClient
    {
        EncryptionCertificatesDto GetCertificates(IAccountKey accountKey, string certificateSearchFilter);
    }
}
