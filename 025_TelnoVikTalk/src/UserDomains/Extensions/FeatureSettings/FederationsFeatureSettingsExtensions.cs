/*
 * Guard that allows an operation only when federation access is Full, and otherwise throws
 * ForbiddenAccessException with the AcceptOnlyAccess code.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Extensions.FeatureSettings
{
    public static class FederationsFeatureSettingsExtensions
    {
        public static void EnsureFullAccess(this FederationsFeatureSettings? feature)
        {
            // Null settings and every access level other than Full fail alike.
            if (feature == null || feature.AccessLevel != FederationsAccessLevel.Full)
            {
                throw new ForbiddenAccessException(ErrorCode.Federations.AcceptOnlyAccess, "Федерации доступны только в режиме принятия запросов на установку связи", LogLevel.Warning);
            }
        }
    }
}
