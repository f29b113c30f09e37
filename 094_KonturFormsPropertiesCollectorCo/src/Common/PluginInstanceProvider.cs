using System;
using System.Collections.Generic;
using System.Linq;

namespace Kontur.Forms.PropertiesCollector.Common
{
    /// <summary>
    /// Gives the compiled rules the plugin instances of a run by their type.
    /// </summary>
    public interface IPluginInstanceProvider
    {
        T Get<T>();
    }

    public class PluginInstanceProvider : IPluginInstanceProvider
    {
        private readonly List<object> plugins;

        public PluginInstanceProvider(List<object> plugins)
        {
            this.plugins = plugins ?? new List<object>();
        }

        /// <summary>
        /// The first given instance of type T; a plugin type with a parameterless constructor is
        /// created when none was given.
        /// </summary>
        public T Get<T>()
        {
            var instance = plugins.OfType<T>().FirstOrDefault();
            if (instance != null)
                return instance;
            if (typeof(T).GetConstructor(Type.EmptyTypes) != null)
                return Activator.CreateInstance<T>();
            throw new InvalidOperationException("No plugin instance of type " + typeof(T).FullName);
        }
    }
}
