/*
 * Lets callers require full federation access before an action that goes beyond accepting
 * requests.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions.FeatureSettings;

public static class FederationsFeatureSettingsExtensions
{
    public static void EnsureFullAccess(this FederationsFeatureSettings? feature)
    {
        // Null settings and any access level other than Full both throw the AcceptOnlyAccess
        // forbidden error.
        if (feature is not { AccessLevel: FederationsAccessLevel.Full })
            throw new ForbiddenAccessException(ErrorCodes.Federations.AcceptOnlyAccess, "Федерации доступны только в режиме принятия запросов на установку связи", LogLevel.Warning);
    }
}
