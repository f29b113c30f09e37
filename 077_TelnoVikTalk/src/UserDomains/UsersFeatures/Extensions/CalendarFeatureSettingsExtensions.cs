/*
 * Guards calendar use: an extension on calendar feature settings asks the users-features service
 * whether the calendar feature is available to the given user, and throws a forbidden-access error
 * if not.
 */
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.UserDomains.Domain;
using TelnoVik.Talk.Users.Domain;

namespace TelnoVik.Talk.UserDomains.UsersFeatures.Extensions;

public static class CalendarFeatureSettingsExtensions
{
    public static async Task ThrowIfNotAvailableForUser(
        this CalendarFeatureSettings f,
        User user,
        IUsersFeaturesService usersFeaturesService
    )
    {
        if(!await usersFeaturesService.IsFeaturesAvailable(user, FeatureType.Calendar))
        {
            // The error carries the feature-not-supported code and a featureType entry holding the
            // enum name, so callers can tell which feature was refused.
            throw new ForbiddenAccessException(
                ErrorCode.Common.FeatureNotSupported,
                new Dictionary<string, object?> {{"featureType", FeatureType.Calendar.ToString()}},
                "Календари не доступны пользователю домена"
            );
        }
    }
}
