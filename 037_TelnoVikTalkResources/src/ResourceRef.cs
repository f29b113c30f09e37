/*
 * Mutable record that locates a resource by domain and room, with an optional key, title and
 * free-form extra properties.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.Resources;

public record ResourceRef
{
    /// <summary>
    /// The non-nullable strings start empty rather than null, and the nullable ones stay null until
    /// set.
    /// </summary>
    public ResourceRef()
    {
        DomainId = string.Empty;
        RoomName = string.Empty;
    }

    public string DomainId { get; set; }
    public string RoomName { get; set; }

    public string? ResourceKey { get; set; }

    public string? ResourceTitle { get; set; }
    public Dictionary<string, object>? ResourceAdditionalProps { get; set; }
}
