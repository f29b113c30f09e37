using System;
using System.Linq;
using JetBrains.Annotations;
using Kontur.Api;
using KELite.Common.Tools.Extensions;

namespace Kontur.KELite.Api.Client.ServiceDescriptions
{
    /// <summary>
    /// What ServiceDescriptionUriGetter does, as its callers use it.
    /// </summary>
    public interface IServiceDescriptionUriGetter
    {
        Uri Get(string relsPath);
    }
}
