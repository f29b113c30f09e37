/*
 * Expiration behaviour for counters. NoExpiration is zero, and therefore the default.
 */
namespace TelnoVik.Talk.DistributedCache.Counter;

public enum TalkDistributedCounterMode
{
    NoExpiration = 0,
    SetExpireAtStart = 1,
    SetExpireEveryInc = 2,
}
