/*
 * Adds a guard on User that asks the users-features service whether a feature is available to that
 * user and throws a forbidden-access error when it is not.
 */
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.UserDomains.Services;
using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.UserDomains.UsersFeatures.Extensions
{
    public static class DomainFeaturesExtension
    {
        public static async Task EnsureFeatureAvailableForUser(this User user, FeatureType featureType,
                                                               IUsersFeaturesService usersFeaturesService)
        {
            var isFeatureAvailableForUser = await usersFeaturesService.IsFeaturesAvailable(user, featureType);
            // The error carries the FeatureNotSupported code and passes featureType as the
            // argument for the {featureType} placeholder in the message template.
            if (!isFeatureAvailableForUser)
                throw new ForbiddenAccessException(ErrorCode.Common.FeatureNotSupported, "{featureType} не доступно пользователю домена", featureType);
        }
    }
}
