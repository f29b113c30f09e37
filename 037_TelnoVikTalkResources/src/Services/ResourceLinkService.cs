/*
 * Stores links between typed resources in a domain and treats each link as undirected. Every
 * lookup and delete matches a stored link whether the given pair appears as source→target or
 * target→source. Adds are upserts whose filter uses that same two-way condition, so a link already
 * present in either direction is not duplicated. Reads turn the matching documents into
 * ResourceLinkRef values through ToResourceLinkRefs, given the queried type. Batch lookups run one
 * query and then group the results per key in memory.
 */
using Backyard.Data.Extensions;

using MongoDB.Driver;

using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Resources.Entities;
using TelnoVik.Talk.Resources.Extensions;

namespace TelnoVik.Talk.Resources.Services;

public class ResourceLinkService : IResourceLinkService
{
    public ResourceLinkService(IExtendedRepository<ResourceLink> repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Stamps LinkedDate with the current UTC time and sends the single link through the same
    /// upsert path as batches.
    /// </summary>
    public async Task AddLink(string domainId, ResourceType sourceType, string sourceKey, ResourceType targetType, string targetKey)
    {
        var resourceLink = new ResourceLink
            {
                DomainId = domainId,
                SourceType = sourceType,
                SourceKey = sourceKey,
                TargetType = targetType,
                TargetKey = targetKey,
                LinkedDate = DateTime.UtcNow,
            };
        await AddLinksInternal([resourceLink]);
    }

    public async Task AddLinks(IEnumerable<ResourceLink> resourceLinks)
    {
        await AddLinksInternal(resourceLinks);
    }

    /// <summary>
    /// Builds one upsert per link. The filter matches the link in either direction, and every field
    /// is set only on insert, so an existing link keeps its original LinkedDate and orientation.
    /// Example: with A→B stored, adding B→A matches it and writes nothing.
    /// </summary>
    private async Task AddLinksInternal(IEnumerable<ResourceLink> resourceLinks)
    {
        var updateModels = resourceLinks.Select(link =>
        {
            // A link without a LinkedDate is dated now, while a caller-supplied date is kept.
            var linkedDate = link.LinkedDate ?? DateTime.UtcNow;
            var filter = Builders<ResourceLink>.Filter.Where(
                FindLinkCondition(link)
            );

            var update = Builders<ResourceLink>.Update
                                               .SetOnInsert(x => x.DomainId, link.DomainId)
                                               .SetOnInsert(x => x.SourceType, link.SourceType)
                                               .SetOnInsert(x => x.SourceKey, link.SourceKey)
                                               .SetOnInsert(x => x.TargetType, link.TargetType)
                                               .SetOnInsert(x => x.TargetKey, link.TargetKey)
                                               .SetOnInsert(x => x.LinkedDate, linkedDate);

            return new UpdateOneModel<ResourceLink>(filter, update)
                {
                    IsUpsert = true,
                };
        }).ToList();

        // The models are materialized above so the empty case can be detected, and the repository
        // is not called when no links were given.
        if (updateModels.Count == 0)
            return;

        await _repository.UpdateAll(updateModels);
    }

    /// <summary>
    /// Deletes every document matching the pair in either direction, so both A→B and B→A are
    /// removed even if only one orientation was passed.
    /// </summary>
    public async Task RemoveLink(string domainId, ResourceType sourceType, string sourceKey, ResourceType targetType, string targetKey)
    {
        await _repository.DeleteAllAsync(
            FindLinkCondition(domainId, sourceType, sourceKey, targetType, targetKey)
        );
    }

    /// <summary>
    /// Deletes one link at a time and awaits each before the next, so a failure partway leaves the
    /// earlier links already removed.
    /// </summary>
    public async Task RemoveLinks(IEnumerable<ResourceLink> resourceLinks)
    {
        foreach (var resourceLink in resourceLinks)
            await RemoveLink(
                resourceLink.DomainId, resourceLink.SourceType, resourceLink.SourceKey,
                resourceLink.TargetType, resourceLink.TargetKey
            );
    }

    /// <summary>
    /// Returns every link in the domain that has the given resource at either end, whatever the
    /// other end's type; primaryPreferred is only forwarded to the repository's GetAll.
    /// </summary>
    public async Task<IReadOnlyCollection<ResourceLinkRef>> FindLinks(string domainId, ResourceType sourceType, string sourceKey, bool primaryPreferred = false)
    {
        var links = await _repository.GetAll(primaryPreferred).Where(r =>
                                         r.DomainId == domainId &&
                                         (
                                             (r.SourceType == sourceType && r.SourceKey == sourceKey) ||
                                             (r.TargetType == sourceType && r.TargetKey == sourceKey)
                                         )).ToListAsync();
        return links.ToResourceLinkRefs(sourceType).ToList();
    }

    /// <summary>
    /// Uses the same two-way match, but the other end must be of targetType. When the resource is
    /// the stored source, the target's type is checked, and when it is the stored target, the
    /// source's type is checked.
    /// </summary>
    public async Task<IReadOnlyCollection<ResourceLinkRef>> FindLinks(string domainId, ResourceType sourceType, string sourceKey, ResourceType targetType, bool primaryPreferred = false)
    {
        var links = await _repository.GetAll(primaryPreferred).Where(r =>
                                         r.DomainId == domainId &&
                                         (
                                             (r.SourceType == sourceType && r.SourceKey == sourceKey && r.TargetType == targetType) ||
                                             (r.TargetType == sourceType && r.TargetKey == sourceKey && r.SourceType == targetType)
                                         )).ToListAsync();
        return links.ToResourceLinkRefs(sourceType).ToList();
    }

    /// <summary>
    /// Finds the link between two specific resources in either orientation. It returns null when
    /// none exists and only the first match if several are stored.
    /// </summary>
    public async Task<ResourceLinkRef?> FindLink(string domainId, ResourceType sourceType, string sourceKey, ResourceType targetType, string targetKey, bool primaryPreferred = false)
    {
        var link = await _repository.GetAll(primaryPreferred).FirstOrDefaultAsync(r =>
                                         r.DomainId == domainId &&
                                         (
                                             (r.SourceType == sourceType && r.SourceKey == sourceKey && r.TargetType == targetType && r.TargetKey == targetKey) ||
                                             (r.TargetType == sourceType && r.TargetKey == sourceKey && r.SourceType == targetType && r.SourceKey == targetKey)
                                         ));
        return link?.ToResourceLinkRef(sourceType);
    }

    /// <summary>
    /// Fetches the links for many keys in one query and then splits them per key in memory. Every
    /// requested key gets an entry, which is empty when nothing matched, and a duplicate in
    /// sourceKeys makes Dictionary.Add throw. Example: keys [a, b] with only a→g stored give {a:
    /// [a→g], b: []}.
    /// </summary>
    public async Task<Dictionary<string, IReadOnlyCollection<ResourceLinkRef>>> FindLinks(string domainId, ResourceType sourceType, string[] sourceKeys, bool primaryPreferred = false)
    {
        var links = await _repository.GetAll(primaryPreferred).Where(r =>
                                         r.DomainId == domainId &&
                                         (
                                             (r.SourceType == sourceType && sourceKeys.Contains(r.SourceKey)) ||
                                             (r.TargetType == sourceType && sourceKeys.Contains(r.TargetKey))
                                         )).ToListAsync();

        var returnValue = new Dictionary<string, IReadOnlyCollection<ResourceLinkRef>>();

        foreach (var sourceKey in sourceKeys)
        {
            // A link whose two ends both have sourceType and whose keys are both requested is
            // listed under each of those keys.
            returnValue.Add(sourceKey, links.Where(l => l.SourceType == sourceType && l.SourceKey == sourceKey ||
                                                        l.TargetType == sourceType && l.TargetKey == sourceKey)
                                            .ToResourceLinkRefs(sourceType)
                                            .ToList());
        }

        return returnValue;
    }

    /// <summary>
    /// Works like the per-key overload, but the query also requires the opposite end's type to be
    /// in targetTypes; the grouping below only checks which end holds the key.
    /// </summary>
    public async Task<Dictionary<string, IReadOnlyCollection<ResourceLinkRef>>> FindLinks(string domainId, ResourceType sourceType, string[] sourceKeys, ResourceType[] targetTypes, bool primaryPreferred = false)
    {
        var links = await _repository.GetAll(primaryPreferred).Where(r =>
                                         r.DomainId == domainId &&
                                         (
                                             (r.SourceType == sourceType && targetTypes.Contains(r.TargetType) && sourceKeys.Contains(r.SourceKey)) ||
                                             (r.TargetType == sourceType && targetTypes.Contains(r.SourceType) && sourceKeys.Contains(r.TargetKey))
                                         )).ToListAsync();

        var returnValue = new Dictionary<string, IReadOnlyCollection<ResourceLinkRef>>();

        foreach (var sourceKey in sourceKeys)
        {
            returnValue.Add(sourceKey, links.Where(l => l.SourceType == sourceType && l.SourceKey == sourceKey ||
                                                        l.TargetType == sourceType && l.TargetKey == sourceKey)
                                            .ToResourceLinkRefs(sourceType)
                                            .ToList());
        }

        return returnValue;
    }

    /// <summary>
    /// Builds the two-way match as an expression tree so that it can become a database filter for
    /// both upserts and deletes.
    /// </summary>
    private static System.Linq.Expressions.Expression<Func<ResourceLink, bool>> FindLinkCondition(string domainId, ResourceType sourceType, string sourceKey, ResourceType targetType, string targetKey)
    {
        return r =>
                   r.DomainId == domainId &&
                   (
                       (r.SourceType == sourceType && r.SourceKey == sourceKey && r.TargetType == targetType && r.TargetKey == targetKey) ||
                       (r.SourceType == targetType && r.SourceKey == targetKey && r.TargetType == sourceType && r.TargetKey == sourceKey)
                   );
    }

    /// <summary>
    /// Takes the endpoints from an existing link.
    /// </summary>
    private static System.Linq.Expressions.Expression<Func<ResourceLink, bool>> FindLinkCondition(ResourceLink link)
    {
        return FindLinkCondition(link.DomainId, link.SourceType, link.SourceKey, link.TargetType, link.TargetKey);
    }

    private readonly IExtendedRepository<ResourceLink> _repository;
}
