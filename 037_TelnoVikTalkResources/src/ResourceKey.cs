/*
 * Identifies a resource by its type plus a string key, compared by value.
 */
using System.Diagnostics.CodeAnalysis;

namespace TelnoVik.Talk.Resources;

[method: SetsRequiredMembers]
public readonly record struct ResourceKey(
    ResourceType Type,
    string Key);
