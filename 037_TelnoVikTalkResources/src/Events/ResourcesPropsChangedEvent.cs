/*
 * Batch property-change message covering several resource keys of one type in a domain, standalone
 * rather than derived from the shared event base.
 */
using System.Collections.Generic;

using TelnoVik.Talk.UserRoles.WebService.Api.Resources;

namespace TelnoVik.Talk.Resources.Events
{
    public class ResourcesPropsChangedEvent
    {
        public string DomainId { get; init; } = string.Empty;
        public IEnumerable<string>? ResourceKeys { get; init; }
        public ApiResourceType ResourceType { get; init; }
        public Dictionary<string, object>? ResourceAdditionalProps { get; init; }
    }
}
