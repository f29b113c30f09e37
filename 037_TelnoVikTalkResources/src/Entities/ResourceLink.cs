/*
 * MongoDB entity for a directed link from one typed resource key to another, scoped to a domain,
 * with an optional link date.
 */
using System;

using Backyard.Data;

using MongoDB.Bson.Serialization.Attributes;

namespace TelnoVik.Talk.Resources.Entities;

public class ResourceLink : IHasPrimaryKey<string>
{
    /// <summary>
    /// Maps Id to the MongoDB document _id.
    /// </summary>
    [BsonId]
    public string? Id { get; init; }

    public required string DomainId { get; init; }

    public required ResourceType SourceType { get; init; }
    public required string SourceKey { get; init; }

    public required ResourceType TargetType { get; init; }
    public required string TargetKey { get; init; }

    public DateTime? LinkedDate { get; init; }
}
