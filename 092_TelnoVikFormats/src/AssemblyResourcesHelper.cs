/*
 * Finds embedded manifest resources by name suffix in the given assembly, or in the executing
 * assembly when none is given. The first manifest name ending with the requested name wins. If
 * nothing matches, a plain Exception is thrown.
 */
using System;
using System.IO;
using System.Reflection;

namespace TelnoVik.Formats
{
    internal class AssemblyResourcesHelper
    {
        public AssemblyResourcesHelper(Assembly assembly = null)
        {
            this.assembly = assembly ?? Assembly.GetExecutingAssembly();
        }

        public Stream GetResource(string name)
        {
            var resourceNames = assembly.GetManifestResourceNames();
            foreach (var resourceName in resourceNames)
            {
                if (resourceName.EndsWith(name))
                    return assembly.GetManifestResourceStream(resourceName);
            }
            throw new Exception("Файл " + name + " не найден в ресурсах");
        }

        private readonly Assembly assembly;
    }
}
