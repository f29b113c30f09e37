/*
 * Holds the stored document of a limit given to one user: the owner's id and a polymorphic
 * definition. BsonKnownTypes names the concrete definition class to the driver, so reading through
 * the base type gives back the subclass.
 */
using Backyard.Data;
using MongoDB.Bson.Serialization.Attributes;

namespace TelnoVik.Talk.Users.FeatureLimits.Entities;

/// <summary>A feature limit (licence) given to one user: OwnerId is the user's Id.</summary>
public class UserFeatureLimit : IHasPrimaryKey<string>
{
    public string Id { get; set; } = null!;
    public string OwnerId { get; set; } = null!;
    public UserFeatureLimitDefinition Limit { get; set; } = null!;
}

/// <summary>
/// Each value belongs to one definition subclass, which returns it from Type.
/// </summary>
public enum UserFeatureLimitType
{
    Whiteboard,
}

[BsonKnownTypes(typeof(WhiteboardsUserFeatureLimitDefinition))]
public abstract class UserFeatureLimitDefinition
{
    public abstract UserFeatureLimitType Type { get; }
}

public class WhiteboardsUserFeatureLimitDefinition : UserFeatureLimitDefinition
{
    public override UserFeatureLimitType Type => UserFeatureLimitType.Whiteboard;
    public bool UnlimitedWhiteboards { get; set; }
}
