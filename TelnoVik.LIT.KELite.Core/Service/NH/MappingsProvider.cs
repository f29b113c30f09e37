using System;
using System.Linq;
using System.Reflection;
using NHibernate.Cfg.MappingSchema;
using NHibernate.Mapping.ByCode;

namespace TelnoVik.LIT.KELite.Core.Service.NH
{
    /// <summary>
    /// The mappings of every persisted class: each ClassMapping and SubclassMapping (mapping by code) of the core's
    /// assembly and of the loaded assemblies that use it, so that a docflow or document kind maps itself beside its class.
    /// </summary>
    public static class MappingsProvider
    {
        public static HbmMapping CreateMapping()
        {
            var mapper = new ModelMapper();
            var coreAssembly = typeof(MappingsProvider).Assembly;
            var assemblies = AppDomain.CurrentDomain.GetAssemblies()
                                      .Where(assembly => assembly == coreAssembly || assembly.GetReferencedAssemblies().Any(name => name.Name == coreAssembly.GetName().Name));
            mapper.AddMappings(assemblies.SelectMany(LoadableTypes).Where(IsMapping));
            return mapper.CompileMappingForAllExplicitlyAddedEntities();
        }

        private static bool IsMapping(Type type) =>
            type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition && type.GetConstructor(Type.EmptyTypes) != null &&
            typeof(IConformistHoldersProvider).IsAssignableFrom(type);

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(type => type != null).ToArray();
            }
        }
    }
}
