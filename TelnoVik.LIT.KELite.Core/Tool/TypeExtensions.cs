// TelnoVik.LIT.KELite.Core.Tool: finding the classes that derive from a type.
using System;
using System.Linq;
using System.Reflection;

namespace TelnoVik.LIT.KELite.Core.Tool
{
    public static class TypeExtensions
    {
        /// <summary>The classes of the assembly and of the assemblies it references that derive from the type (the type itself not).</summary>
        public static Type[] GetSubclassesForAssembly(this Type baseType, Assembly assembly)
        {
            var assemblies = new[] {assembly}.Concat(assembly.GetReferencedAssemblies().Select(TryLoad).Where(a => a != null));
            return assemblies.SelectMany(LoadableTypes).Where(type => type.IsSubclassOf(baseType)).Distinct().ToArray();
        }

        /// <summary>The types among the given ones that are the type or derive from it.</summary>
        public static Type[] FindInheritedTypes(this Type baseType, Type[] types) =>
            types.Where(baseType.IsAssignableFrom).ToArray();

        private static Assembly TryLoad(AssemblyName name)
        {
            try
            {
                return Assembly.Load(name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Type[] LoadableTypes(Assembly assembly)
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
