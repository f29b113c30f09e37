using System;
using Kontur.Forms.PropertiesCollector.Mechanics.Union;

namespace Kontur.Forms.PropertiesCollector
{
    /// <summary>
    /// Gives the rule documents (property sets) by name; OnUpdate tells that they changed.
    /// </summary>
    public interface IPropertiesCollectorResourceProvider
    {
        event Action OnUpdate;
        NamedDocument Get(string resourceName);
    }
}
