using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kontur.Forms.Core.TypeLoading;
using Kontur.Forms.PropertiesCollector.Annotations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary
{
    internal static class PluginsHelper
    {
        /// <summary>
        /// The plugin types the rules can name, from the loaded assemblies: each class marked
        /// [PropertiesCollectorPlugin] under its given name, and every public type under its full
        /// name. A name is looked up by its type part, so "Type.Name, Assembly" finds the type
        /// whatever assembly name follows the comma.
        /// </summary>
        public static Dictionary<string, Type> ConstructPluginsInfo()
        {
            var plugins = new Dictionary<string, Type>(new TypeNameComparer());
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a => a.GetLoadableTypes())
                .Where(t => t.IsPublic)
                .ToList();
            foreach (var type in types)
            {
                var attribute = type.GetCustomAttribute<PropertiesCollectorPluginAttribute>();
                if (attribute != null && !plugins.ContainsKey(attribute.Name))
                    plugins.Add(attribute.Name, type);
            }

            foreach (var type in types.Where(t => t.FullName != null))
            {
                if (!plugins.ContainsKey(type.FullName))
                    plugins.Add(type.FullName, type);
            }

            return plugins;
        }

        private class TypeNameComparer : IEqualityComparer<string>
        {
            public bool Equals(string x, string y) => string.Equals(TypePart(x), TypePart(y), StringComparison.Ordinal);

            public int GetHashCode(string name) => TypePart(name).GetHashCode();

            private static string TypePart(string name)
            {
                var comma = name.IndexOf(',');
                return (comma < 0 ? name : name.Substring(0, comma)).Trim();
            }
        }
    }
}
