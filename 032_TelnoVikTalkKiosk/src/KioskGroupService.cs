/*
 * Keeps a per-domain tree of kiosk groups in a MongoDB repository: it creates, renames, moves,
 * reorders and deletes groups and builds readable title paths. Each public instance method first
 * loads the domain's groups through Find, which breaks parent loops in memory, and then works on
 * that list. Top-level groups are stored with a null ParentKey, but callers name that level with
 * RootGroupKey. Sibling order is kept as contiguous Position indexes rewritten by
 * UpdateListPositions, and nesting is capped by MaxTreeDepth.
 */
using Backyard.Data.Extensions;

using MongoDB.Driver;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Kiosk.Domain;
using TelnoVik.Talk.Kiosk.Exceptions.Groups;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Kiosk;

public class KioskGroupService : IKioskGroupService
{
    public KioskGroupService(IKioskGroupRepository repository, IKioskRepository kioskRepository, ILogger<KioskGroupService> logger)
    {
        _repository = repository;
        _kioskRepository = kioskRepository;
        _logger = logger;
    }

    /// <summary>
    /// A null parentKey creates a top-level group. A null position appends after the existing
    /// siblings; for example, three siblings give position 3. A given position renumbers that level
    /// through UpdateListPositions, which runs before the created flag is checked.
    /// </summary>
    public async Task<KioskGroup> Create(UserDomain domain, string title, string parentKey, int? position)
    {
        var groups = await Find(domain.Id);
        var parent = groups.FirstOrDefault(x => x.GroupKey == parentKey);
        if (parentKey != null && parent == null)
            throw new KioskGroupNotFoundException(parentKey);
        // GetDepth counts the parent and its found ancestors, so a parent nested ten deep gives 10
        // + 1 > 10 and is rejected.
        if (GetDepth(groups, parent) + 1 > MaxTreeDepth) throw new KioskGroupTooDeepException(MaxTreeDepth);
        var (created, group) = await TryCreateNewGroup(domain, title, parent, position ?? groups.Count(x => x.ParentKey == parentKey));
        if (position.HasValue) await UpdateListPositions(groups, group, position);
        if (!created)
            throw new InvalidOperationException("Не удалось создать новую группу");
        return group;
    }

    /// <summary>
    /// UnlinkCycles changes only the loaded objects; nothing is written back here.
    /// </summary>
    public async Task<IReadOnlyCollection<KioskGroup>> Find(string domainId)
    {
        var groups = await _repository
                           .GetAll()
                           .Where(x => x.DomainId == domainId)
                           .ToListAsync();
        UnlinkCycles(groups);
        return groups;
    }

    /// <summary>
    /// Title, parent and position change independently. A blank title keeps the old one, and
    /// RootGroupKey moves the group to the top level. Title and parent go out in one update
    /// definition, while positions are written by UpdateListPositions.
    /// </summary>
    public async Task<KioskGroup> Update(UserDomain domain, string groupKey, string title, string parentKey, int? position)
    {
        var groups = await Find(domain.Id);

        var group = groups.FirstOrDefault(x => x.GroupKey == groupKey);
        var isParentKeySpecified = parentKey != null;

        if (group == null)
            throw new KioskGroupNotFoundException(groupKey);

        UpdateDefinition<KioskGroup> update = null;

        if (!string.IsNullOrWhiteSpace(title))
        {
            group.Title = title;
            update = Builders<KioskGroup>.Update.Set(x => x.Title, group.Title);
        }

        if (isParentKeySpecified)
        {
            parentKey = parentKey == RootGroupKey ? null : parentKey;
            var parent = groups.FirstOrDefault(x => x.GroupKey == parentKey);
            if (parent == null && parentKey != null)
                throw new KioskGroupNotFoundException(parentKey);
            if (GetDepth(groups, parent) + 1 > MaxTreeDepth) throw new KioskGroupTooDeepException(MaxTreeDepth);
            // The new parent must not be the group or one of its descendants, or the tree would
            // form a loop.
            if (FindDescendantsAndSelf(groups, group).Any(x => ReferenceEquals(x, parent)))
                throw new KioskGroupCycleException(groupKey, parentKey);
            group.ParentKey = parent?.GroupKey;
            update = update?.Set(x => x.ParentKey, group.ParentKey) ?? Builders<KioskGroup>.Update.Set(x => x.ParentKey, group.ParentKey);
        }

        // Moving without a position appends the group at the end of its new level.
        if (position.HasValue || isParentKeySpecified)
            group.Position = await UpdateListPositions(groups, group, position);

        if (update != null)
            await _repository.TryUpdateOne(group.Id, update);
        return group;
    }

    /// <summary>
    /// Orders the group's siblings by Position, inserts the group at the requested index or at the
    /// end, and renumbers from 0. With siblings A0, B1, C2 and position 1, the result is A0, D1,
    /// B2, C3. List.Insert throws ArgumentOutOfRangeException for an index below 0 or above the
    /// sibling count.
    /// </summary>
    private async Task<int> UpdateListPositions(IEnumerable<KioskGroup> groups, KioskGroup group, int? position)
    {
        var levelGroups = groups
                          .Where(x => x.ParentKey == group.ParentKey && x.GroupKey != group.GroupKey)
                          .OrderBy(x => x.Position)
                          .ToList();
        levelGroups.Insert(position ?? levelGroups.Count, group);
        for (var i = 0; i < levelGroups.Count; i++)
            levelGroups[i].Position = i;
        await _repository.UpdateAll(levelGroups);
        return levelGroups.Single(g => g.Id == group.Id).Position;
    }

    /// <summary>
    /// Kiosks in the removed subtree move to the removed group's parent, or to no group when it was
    /// top level. This happens before the groups themselves are deleted.
    /// </summary>
    public async Task Remove(UserDomain domain, string groupKey)
    {
        var groups = await Find(domain.Id);
        var group = groups.FirstOrDefault(x => x.GroupKey == groupKey);
        if (group == null)
            throw new KioskGroupNotFoundException(groupKey);

        var parent = groups.FirstOrDefault(x => x.GroupKey == group.ParentKey);
        var keys = FindDescendantsAndSelf(groups, group)
                   .Select(x => x.GroupKey)
                   .ToList();

        await _kioskRepository.TryUpdateMany(x => x.GroupKey != null && keys.Contains(x.GroupKey),
                                             Builders<KioskDaemon>.Update.Set(x => x.GroupKey, parent?.GroupKey));
        await _repository.DeleteAllAsync(x => x.DomainId == domain.Id && keys.Contains(x.GroupKey));
    }

    /// <summary>
    /// Keys not found in the domain are left out of the result. ToDictionary throws on duplicate
    /// group keys.
    /// </summary>
    public async Task<IDictionary<string, string>> GetPathsToGroupsByGroupKeys(string domainId, IEnumerable<string> groupKeys)
    {
        var groupsByKey = (await Find(domainId))
                          .ToDictionary(x => x.GroupKey);

        var result = new Dictionary<string, string>();
        foreach (var groupKey in groupKeys)
        {
            if (!groupsByKey.TryGetValue(groupKey, out var group)) continue;
            var pathToGroup = GetPathToGroup(group, groupsByKey);
            result[groupKey] = GetStringPathToGroup(pathToGroup);
        }

        return result;
    }

    /// <summary>
    /// Turns the external RootGroupKey into the stored null that marks top-level groups; any other
    /// key passes through unchanged.
    /// </summary>
    public static string GetInternalGroupKey(string groupKey) => groupKey == RootGroupKey
                                                                     ? null
                                                                     : groupKey;

    /// <summary>
    /// Maps each parent key to its children and files null parents under RootGroupKey. The root
    /// entry is present even when it has no children.
    /// </summary>
    public static Dictionary<string, List<KioskGroup>> GetStraightRelations(IEnumerable<KioskGroup> groups)
    {
        var relations = new Dictionary<string, List<KioskGroup>>
            {
                [RootGroupKey] = [],
            };

        foreach (var group in groups)
        {
            var parentKey = group.ParentKey ?? RootGroupKey;
            if (!relations.TryGetValue(parentKey, out var edges))
                relations.Add(parentKey, edges = []);

            edges.Add(group);
        }

        return relations;
    }

    public static void UnlinkCycles(IList<KioskGroup> groups)
    {
        var relations = GetStraightRelations(groups);

        var ungrayed = new HashSet<KioskGroup>(groups);
        var stack = new Stack<KioskGroup>();
        stack.Push(new KioskGroup
        {
            GroupKey = RootGroupKey
        });

        while (ungrayed.Count != 0)
        {
            if (stack.Count == 0)
            {
                var any = ungrayed.First();
                stack.Push(any);
            }

            var group = stack.Pop();

            if (!relations.TryGetValue(group.GroupKey, out var edges))
            {
                ungrayed.Remove(group);
                continue;
            }

            ungrayed.Remove(group);
            foreach (var edge in edges)
            {
                if (ungrayed.Contains(edge))
                {
                    stack.Push(edge);
                    continue;
                }

                group.ParentKey = null;
            }
        }
    }

    /// <summary>
    /// Follows ParentKey links upward and returns the path root-first. A missing parent is logged
    /// and ends the walk early, so the path starts at the highest group found. Groups come from
    /// Find, whose loop breaking keeps the walk finite.
    /// </summary>
    private IReadOnlyCollection<KioskGroup> GetPathToGroup(KioskGroup group, IReadOnlyDictionary<string, KioskGroup> groupsByKey)
    {
        var result = new List<KioskGroup> { group };
        string parentKey;
        while ((parentKey = result.Last().ParentKey) != null)
        {
            if (!groupsByKey.TryGetValue(parentKey, out var nextGroup))
            {
                _logger.LogWarning("Для группы {groupKey} не найдена родительская группа {parentGroupKey}", result.Last().GroupKey, parentKey);
                break;
            }

            result.Add(nextGroup);
        }

        result.Reverse();
        return result;
    }

    private static IEnumerable<KioskGroup> FindDescendantsAndSelf(IEnumerable<KioskGroup> groups, KioskGroup group) => FindDescendantsAndSelf(GetStraightRelations(groups), group);

    /// <summary>
    /// Lazy pre-order traversal that yields the group before its subtree, recursing once per level.
    /// </summary>
    private static IEnumerable<KioskGroup> FindDescendantsAndSelf(IDictionary<string, List<KioskGroup>> groups, KioskGroup group)
    {
        yield return group;
        if (!groups.TryGetValue(group.GroupKey, out var children)) yield break;
        var descendantsAndSelf = children.SelectMany(x => FindDescendantsAndSelf(groups, x));
        foreach (var descendantAndSelf in descendantsAndSelf)
            yield return descendantAndSelf;
    }

    /// <summary>
    /// Counts the group and each ancestor found. A null group gives 1, and so does a top-level
    /// group. DistinctBy keeps ToDictionary from throwing on repeated keys.
    /// </summary>
    private static int GetDepth(IEnumerable<KioskGroup> groups, KioskGroup group)
    {
        var groupsByKey = groups.DistinctBy(x => x.GroupKey).ToDictionary(x => x.GroupKey);
        var depth = 1;
        while (group != null && group.ParentKey != null && groupsByKey.TryGetValue(group.ParentKey, out group))
            depth++;
        return depth;
    }

    /// <summary>
    /// For example, top-level "North" holding "Lobby" gives "North, Lobby".
    /// </summary>
    private static string GetStringPathToGroup(IEnumerable<KioskGroup> path) => string.Join(", ", path.Select(x => x.Title));

    private async Task<(bool created, KioskGroup group)> TryCreateNewGroup(UserDomain domain, string title, KioskGroup parent, int position)
    {
        var group = KioskGroup.Create(domain.Id, title, parent, position);
        // TryAdd reports failure through the flag instead of throwing; Create turns a false flag
        // into an exception.
        var created = await _repository.TryAdd(group);
        return (created, group);
    }

    public const int MaxTreeDepth = 10;
    /// <summary>
    /// External name for the top level. Stored groups carry null instead, and Update and
    /// GetInternalGroupKey translate between the two.
    /// </summary>
    public const string RootGroupKey = "root";
    private readonly IKioskGroupRepository _repository;
    private readonly IKioskRepository _kioskRepository;
    private readonly ILogger<KioskGroupService> _logger;
}
