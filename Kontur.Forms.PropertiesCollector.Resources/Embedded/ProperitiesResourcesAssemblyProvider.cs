using System.Reflection;

namespace Kontur.Forms.PropertiesCollector.Resources.Embedded
{
    /// <summary>
    /// Gives the assembly that embeds the properties collector rules (the XML files the flash
    /// collectors are built from), so a resource provider can read them as manifest resources.
    /// </summary>
    public class ProperitiesResourcesAssemblyProvider
    {
        public Assembly Get()
        {
            return typeof(ProperitiesResourcesAssemblyProvider).Assembly;
        }
    }
}
