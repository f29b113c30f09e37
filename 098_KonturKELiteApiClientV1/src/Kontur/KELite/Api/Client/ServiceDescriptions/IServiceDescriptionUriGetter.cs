using System;
using System.Linq;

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
