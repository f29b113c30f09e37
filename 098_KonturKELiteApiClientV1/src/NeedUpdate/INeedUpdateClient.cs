using System;
using JetBrains.Annotations;
using Kontur.Api;
using Kontur.KELite.Api.Client.ServiceDescriptions;
using Kontur.KELite.Api.Client.V1.NeedUpdate.POCOs;
using Resta.UriTemplates;

namespace Kontur.KELite.Api.Client.V1.NeedUpdate
{
    /// <summary>
    /// What NeedUpdateClient does, as its callers use it.
    /// </summary>
    public interface INeedUpdateClient
    {
        NeedUpdateInfoDTO Get(Version keliteVersion);
    }
}
