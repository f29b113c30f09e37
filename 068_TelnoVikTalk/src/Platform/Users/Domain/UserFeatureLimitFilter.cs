/*
 * Pairs a feature limit type with whether it is enabled.
 */
using TelnoVik.Talk.Users.FeatureLimits.Entities;

namespace TelnoVik.Talk.Platform.Users.Domain;

public record UserFeatureLimitFilter(UserFeatureLimitType Type, bool IsEnabled);
