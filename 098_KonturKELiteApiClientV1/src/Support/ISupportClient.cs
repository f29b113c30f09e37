using System;
using JetBrains.Annotations;
using Kontur.KELite.Api.Client.V1.Support.POCOs;

namespace Kontur.KELite.Api.Client.V1.Support
{
    /// <summary>
    /// What SupportClient does, as its callers use it.
    /// </summary>
    public interface ISupportClient
    {
        SupportSessionDTO CreateSupportSession([NotNull] SupportSessionCreationDTO sessionCreationDto);
    }
}
