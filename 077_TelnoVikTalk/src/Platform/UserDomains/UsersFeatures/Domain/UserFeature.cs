/*
 * Records that one user in one domain has been granted one feature, with who granted it and when.
 * Instances come either from Create or from the parameterless constructor, and every property has
 * a private setter.
 */
using System;

using Backyard.Data;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.UsersFeatures.Domain;

public class UserFeature : IHasPrimaryKey<string>
{
    internal UserFeature()
    {
    }

    /// <summary>
    /// Id is not set here; it stays null until the record is persisted and the mapped generator
    /// fills it.
    /// </summary>
    private UserFeature(string domainId, FeatureType featureType, string userId, string createBy, DateTime created)
    {
        FeatureType = featureType;
        UserId = userId;
        CreateBy = createBy;
        Created = created;
        DomainId = domainId;
    }
    public FeatureType FeatureType { get; private set; }

    public string UserId { get; private set; }

    public string DomainId { get; private set; }

    public string CreateBy { get; private set; }

    public DateTime Created { get; private set; }

    public string Id { get; private set; }

    /// <summary>
    /// The user parameter is the user's Id, and the creation time is stamped in UTC.
    /// </summary>
    public static UserFeature Create(string domainId, FeatureType featureType, string user, string createBy)
    {
        return new UserFeature(domainId, featureType, user, createBy, DateTime.UtcNow);
    }
}
