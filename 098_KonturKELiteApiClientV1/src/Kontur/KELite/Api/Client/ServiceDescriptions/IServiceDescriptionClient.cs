using Kontur.Api;
using System;

namespace Kontur.KELite.Api.Client.ServiceDescriptions
{
    /// <summary>
    /// What ServiceDescriptionClient does, as its callers use it.
    /// </summary>
    public interface IServiceDescriptionClient
    {
        ServiceDescription GetDescription(Uri uri);
    }
}
