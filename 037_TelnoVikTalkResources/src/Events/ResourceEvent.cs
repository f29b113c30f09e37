/*
 * Abstract base carrying domain, key, type and optional extra properties for each resource event.
 */
using System.Collections.Generic;

using MassTransit;

using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.Resources.Events
{
    /// <summary>
    /// MassTransit builds no broker topology for this base type.
    /// </summary>
    [ExcludeFromTopology]
    public abstract class ResourceEvent
    {
        public string DomainId { get; init; } = string.Empty;
        public string ResourceKey { get; init; } = string.Empty;
        public ApiResourceType ResourceType { get; init; }
        public Dictionary<string, object>? ResourceAdditionalProps { get; init; }
    }
}
