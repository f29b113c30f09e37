// Stand-in for the root namespace of the Backyard framework (not served by any registry). The parts write
// `using Backyard;` but call no member of it; this type only makes the namespace exist for them.
namespace Backyard;

internal static class BackyardNamespace
{
}
