using System;
using System.Linq;
using System.Reflection;

namespace Kontur.Forms.Core.TypeLoading
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// The types of the assembly that load; when some fail (a missing dependency), the rest.
        /// </summary>
        public static Type[] GetLoadableTypes(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
