/*
 * References a resource by type and key, optionally recording when it was linked.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace TelnoVik.Talk.Resources;

[method: SetsRequiredMembers]
public record ResourceLinkRef(
    ResourceType Type,
    string Key,
    DateTime? LinkedDate = null
);
