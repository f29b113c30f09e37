// Stand-in for Backyard.Modules.DependsOnAttribute (not served by any registry): names the modules that
// must be loaded (and configured) before the marked one. May be given several times.
namespace Backyard.Modules;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class DependsOnAttribute : Attribute
{
    public DependsOnAttribute(params Type[] dependencies)
    {
        Dependencies = dependencies ?? Type.EmptyTypes;
    }

    public Type[] Dependencies { get; }
}
