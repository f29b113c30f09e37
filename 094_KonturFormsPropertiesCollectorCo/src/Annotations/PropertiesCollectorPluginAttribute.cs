using System;

namespace Kontur.Forms.PropertiesCollector.Annotations
{
    /// <summary>
    /// Marks a class whose instances property sets may use as a plugin; Name is the name the
    /// property sets call it by.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class PropertiesCollectorPluginAttribute : Attribute
    {
        public PropertiesCollectorPluginAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
