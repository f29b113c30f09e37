/*
 * Contract for storing and querying directed links between typed resources within a domain. Links
 * are added or removed one at a time by their five identifying values, or in batches as
 * ResourceLink entities. Lookups narrow from all links of a source, to a target type, to one exact
 * target, and two overloads take many source keys at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelnoVik.Talk.Resources.Entities;

namespace TelnoVik.Talk.Resources.Services;

public interface IResourceLinkService
{
    Task AddLink(
        string domainId,
        ResourceType sourceType,
        string sourceKey,
        ResourceType targetType,
        string targetKey);

    Task AddLinks(IEnumerable<ResourceLink> resourceLinks);

    Task RemoveLink(
        string domainId,
        ResourceType sourceType,
        string sourceKey,
        ResourceType targetType,
        string targetKey);

    Task RemoveLinks(IEnumerable<ResourceLink> resourceLinks);

    /// <summary>
    /// Every query defaults primaryPreferred to false.
    /// </summary>
    Task<IReadOnlyCollection<ResourceLinkRef>> FindLinks(
        string domainId,
        ResourceType sourceType, string sourceKey,
        bool primaryPreferred = false);

    Task<IReadOnlyCollection<ResourceLinkRef>> FindLinks(
        string domainId,
        ResourceType sourceType, string sourceKey,
        ResourceType targetType,
        bool primaryPreferred = false);

    /// <summary>
    /// Matches one exact source-to-target pair; returns null when there is no such link.
    /// </summary>
    Task<ResourceLinkRef?> FindLink(
        string domainId,
        ResourceType sourceType, string sourceKey,
        ResourceType targetType, string targetKey,
        bool primaryPreferred = false);

    /// <summary>
    /// Batch form for several source keys, answered as a dictionary from string keys to link
    /// collections.
    /// </summary>
    Task<Dictionary<string, IReadOnlyCollection<ResourceLinkRef>>> FindLinks(
        string domainId,
        ResourceType sourceType, string[] sourceKeys,
        bool primaryPreferred = false);

    /// <summary>
    /// Like the batch form above, but keeps only links whose target type is in targetTypes.
    /// </summary>
    Task<Dictionary<string, IReadOnlyCollection<ResourceLinkRef>>> FindLinks(
        string domainId,
        ResourceType sourceType, string[] sourceKeys,
        ResourceType[] targetTypes, 
        bool primaryPreferred = false);
}
