/*
 * Declares the operations for granting, revoking, listing and checking per-user access to domain
 * features; UsersFeaturesService implements them.
 */
using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.UserDomains.UsersFeatures
{
    public interface IUsersFeaturesService
    {
        Task AddUsersToFeature(User admin, FeatureType featureType, User[] users);
        Task RemoveUsersFeature(User admin, FeatureType featureType, User[] users);
        /// <summary>
        /// skip and top page the ordered result; when top is null the implementation caps the page
        /// at 30 users.
        /// </summary>
        Task<User[]> GetFeatureUsers(UserDomain domain, FeatureType featureType, int? skip = null, int? top = null);
        Task<DomainFeatures> GetUserFeatures(User user, UserDomain domain);
        Task<FeatureSettings> EnsureUserFeature(User user, FeatureType featureType);
        /// <summary>
        /// Casts the settings returned by the non-generic overload to T.
        /// </summary>
        Task<T> EnsureUserFeature<T>(User user, FeatureType featureType) where T : FeatureSettings;
        Task<bool> IsFeaturesAvailable(User user, FeatureType featureType);
    }
}
