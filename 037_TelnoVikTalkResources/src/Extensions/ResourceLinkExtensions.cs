/*
 * Turns stored links, which may run in either direction, into references to the far end as seen
 * from one resource type, either singly or grouped by the near end's key.
 */
using System.Collections.Generic;
using System.Linq;

using TelnoVik.Talk.Resources.Entities;

namespace TelnoVik.Talk.Resources.Extensions
{
    internal static class ResourceLinkExtensions
    {
        public static IEnumerable<ResourceLinkRef> ToResourceLinkRefs(this IEnumerable<ResourceLink> links, ResourceType sourceType)
            => links.Select(link => link.ToResourceLinkRef(sourceType));

        public static ResourceLinkRef ToResourceLinkRef(this ResourceLink link, ResourceType sourceType)
        {
            return new ResourceLinkRef(
                link.SourceType == sourceType ? link.TargetType : link.SourceType,
                link.SourceType == sourceType ? link.TargetKey : link.SourceKey,
                link.LinkedDate
            );
        }

        /// <summary>
        /// Example: a Note-to-Whiteboard link with sourceType Note is keyed by its note key and
        /// yields a Whiteboard ref; with sourceType Whiteboard it is keyed by the whiteboard key
        /// and yields a Note ref.
        /// </summary>
        internal static Dictionary<string, IReadOnlyCollection<ResourceLinkRef>> ToResourceLinkRefDictionary(this IEnumerable<ResourceLink> links, ResourceType sourceType)
        {
            return links.GroupBy(t => t.SourceType == sourceType ? t.SourceKey : t.TargetKey)
                        .ToDictionary(t => t.Key, t => (IReadOnlyCollection<ResourceLinkRef>)t.ToResourceLinkRefs(sourceType).ToList());
        }
    }
}
