/*
 * Holds one stored token record: the string fields are declared non-null but start as null until
 * set, and Restrictions starts as an empty array.
 */
using Backyard.Data;

using TelnoVik.Talk.Platform.UserDomains.Applications.Domain.Restrictions;

namespace TelnoVik.Talk.Platform.UserDomains.Applications.Domain;

/// <summary>An API token a user issues for themselves in a workspace.</summary>
public class PersonalAccessToken : IHasPrimaryKey<string>
{
    public string Id { get; set; } = null!;
    public string DomainId { get; set; } = null!;
    public string UserId { get; set; } = null!;
    public string Token { get; set; } = null!;
    public DateTime Created { get; set; }
    /// <summary>
    /// Kept apart from Created, so expiry doesn't depend on the creation time.
    /// </summary>
    public DateTime ExpiredAt { get; set; }
    public bool IsRemoved { get; set; }
    public ApplicationAccessRestrictionBase[] Restrictions { get; set; } = [];
}
