// Stand-in for Backyard's module loader (not served by any registry): orders the module graph reachable from
// a root module through [DependsOn], each module once, its dependencies before it.
using System.Reflection;

namespace Backyard.Modules;

public static class ModuleGraph
{
    public static IReadOnlyList<Type> Resolve(Type rootModule)
    {
        var ordered = new List<Type>();
        var visiting = new HashSet<Type>();
        var done = new HashSet<Type>();
        Visit(rootModule, ordered, visiting, done);
        return ordered;
    }

    private static void Visit(Type module, List<Type> ordered, HashSet<Type> visiting, HashSet<Type> done)
    {
        if (done.Contains(module))
            return;
        if (!typeof(IModule).IsAssignableFrom(module))
            throw new InvalidOperationException($"{module} is not a module ({nameof(IModule)}).");
        if (!visiting.Add(module))
            throw new InvalidOperationException($"Cyclic module dependency through {module}.");

        foreach (var attribute in module.GetCustomAttributes<DependsOnAttribute>(true))
            foreach (var dependency in attribute.Dependencies)
                Visit(dependency, ordered, visiting, done);

        visiting.Remove(module);
        done.Add(module);
        ordered.Add(module);
    }
}
