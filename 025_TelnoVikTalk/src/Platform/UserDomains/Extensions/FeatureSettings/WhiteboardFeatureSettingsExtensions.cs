/*
 * Lets callers stop an AI-backed whiteboard action when the tariff has those features switched
 * off.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions.FeatureSettings;

public static class WhiteboardFeatureSettingsExtensions
{
    public static void EnsureAiFeaturesEnabled(this WhiteboardFeatureSettings? feature)
    {
        // A null settings object counts as disabled, the same as AiFeaturesEnabled being false.
        if (feature is not { AiFeaturesEnabled: true })
            throw new ForbiddenAccessException(ErrorCodes.AI.FeaturesDisabled, "На вашем тарифе отключены ИИ-возможности", LogLevel.Warning);
    }
}
