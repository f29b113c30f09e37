/*
 * Guards a call path by asking IUsersFeaturesService whether a user may use a feature. When the
 * user may not, it throws ForbiddenAccessException with the FeatureNotSupported code. The
 * exception also carries the feature name as data, a UI message saying the feature is unavailable
 * to the domain user, and Trace log level.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.UsersFeatures.Extensions;

public static class DomainFeaturesExtension
{
    public static async Task EnsureFeatureAvailableForUser(this User user, FeatureType featureType, IUsersFeaturesService usersFeaturesService)
    {
        // The interpolated log text "{{{nameof(featureType)}}}" renders as "{featureType}", a
        // structured-logging placeholder. The trailing featureType argument fills it.
        if (!await usersFeaturesService.IsFeaturesAvailable(user, featureType))
            throw new ForbiddenAccessException(ErrorCodes.Common.FeatureNotSupported,
                                               new Dictionary<string, object>
                                                   {
                                                       {"featureType", featureType.ToString()}
                                                   },
                                               uiMessage: $"{featureType} не доступно пользователю домена",
                                               logLevel: LogLevel.Trace,
                                               $"{{{nameof(featureType)}}} не доступно пользователю домена", featureType);
    }
}
