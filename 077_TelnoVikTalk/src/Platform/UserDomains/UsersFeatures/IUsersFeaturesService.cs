/*
 * Contract for asynchronous operations that add, remove, list and check users' feature
 * assignments, scoped by an acting admin, a user domain or one user.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Actors.Entities;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.UsersFeatures;

public interface IUsersFeaturesService
{
    Task AddUsersToFeature(Actor admin, FeatureType featureType, User[] users);
    Task RemoveUsersFeature(Actor admin, FeatureType featureType, User[] users);

    /// <summary>
    /// Paging arguments default to null, and the returned array may itself be null.
    /// </summary>
    Task<User[]?> GetFeatureUsers(UserDomain domain, FeatureType featureType, int? skip = null, int? top = null);
    Task<DomainFeatures?> GetUserFeatures(User user, UserDomain domain);

    Task<FeatureSettings> EnsureUserFeature(User user, FeatureType featureType);
    /// <summary>
    /// Returns the settings as a caller-chosen FeatureSettings subtype.
    /// </summary>
    Task<T> EnsureUserFeature<T>(User user, FeatureType featureType) where T : FeatureSettings;

    Task<bool> IsFeaturesAvailable(User user, FeatureType featureType);

    Task RemoveUserFeatures(string userId);
}
