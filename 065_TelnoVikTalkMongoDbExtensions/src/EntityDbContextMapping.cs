/*
 * Registry of entity-type to context-type pairs, kept in a static concurrent collection for the
 * life of the process; Register adds a pair and Entries exposes all registered pairs as a
 * sequence.
 */
using TelnoVik.Talk.Common.Data.Collections;

namespace TelnoVik.Talk.MongoDb.Extensions;

internal static class EntityDbContextMapping
{
    internal record EntityDbContextSetEntry(Type Entity, Type DbContext);

    internal static IEnumerable<EntityDbContextSetEntry> Entries => InternalEntries;

    internal static void Register(Type entityType, Type dbContextType) => InternalEntries.Add(new EntityDbContextSetEntry(entityType, dbContextType));

    private static readonly ConcurrentSet<EntityDbContextSetEntry> InternalEntries = new ConcurrentSet<EntityDbContextSetEntry>();
}
