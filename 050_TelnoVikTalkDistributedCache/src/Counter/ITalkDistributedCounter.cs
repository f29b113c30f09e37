/*
 * Declares a counter that increments or decrements by one or by an unsigned amount, each returning
 * an int, plus a way to set a key's expiration afterwards. When no expiration mode is given, it
 * defaults to SetExpireAtStart.
 */
namespace TelnoVik.Talk.DistributedCache.Counter;

public interface ITalkDistributedCounter
{
    Task<int> Increment(string key, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart);
    Task<int> IncrementBy(string key, uint count, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart);
    Task<int> Decrement(string key, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart);
    Task<int> DecrementBy(string key, uint count, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart);
    Task SetExpiration(string key, TimeSpan expirationTime);
}
