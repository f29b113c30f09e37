using System;
using Kontur.KELite.Api.Client.V1.NeedUpdate.POCOs;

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
