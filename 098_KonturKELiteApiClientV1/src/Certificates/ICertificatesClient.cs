using System;
using Resta.UriTemplates;
using JetBrains.Annotations;
using Kontur.Api;
using Kontur.KELite.Api.Client.Accounts;
using Kontur.KELite.Api.Client.ServiceDescriptions;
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
