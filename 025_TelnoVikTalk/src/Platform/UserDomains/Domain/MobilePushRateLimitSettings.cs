/*
 * Immutable positional record pairing TryLimit with an interval in seconds; instances compare
 * equal when both values match.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public record MobilePushRateLimitSettings(int TryLimit, int TimeIntervalInSeconds);
