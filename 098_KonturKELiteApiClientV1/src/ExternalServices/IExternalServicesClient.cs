namespace Kontur.KELite.Api.Client.V1.ExternalServices
{
    using System;

    /// <summary>
    /// What ExternalServicesClient does, as its callers use it.
    /// </summary>
    public interface IExternalServicesClient
    {
        Uri GetUriFor(ExternalServiceName externalServiceName);
    }
}
