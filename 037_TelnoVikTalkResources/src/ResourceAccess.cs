/*
 * Describes who may use a resource as per-user role assignments paired with link access settings,
 * keeping at most one user access per user id.
 */
using System.Collections.Generic;
using TelnoVik.Talk.Resources.LinkAccess;

namespace TelnoVik.Talk.Resources;

public record ResourceAccess(ResourceUserAccesses UserAccesses, ResourceLinkAccess LinkAccess);

public record ResourceUserAccess(string UserId, string RoleId);

public class ResourceUserAccesses : IReadOnlyCollection<ResourceUserAccess>
{
    public ResourceUserAccesses(IEnumerable<ResourceUserAccess> accesses)
    {
        // TryAdd keeps the first access for a user id, so the inputs ("u1", "viewer") and ("u1",
        // "editor") yield a single item with role viewer.
        foreach (var x in accesses)
            _items.TryAdd(x.UserId, x);
    }

    public IEnumerator<ResourceUserAccess> GetEnumerator() => _items.Values.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    public int Count => _items.Count;

    private readonly Dictionary<string, ResourceUserAccess> _items = new();
}
