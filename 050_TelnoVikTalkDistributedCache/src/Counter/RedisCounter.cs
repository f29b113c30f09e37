/*
 * Keeps integer counters in Redis that several instances can share. Each public operation builds
 * an anonymous object whose members fill the @key, @value and @expire placeholders of a prepared
 * Lua script. It picks that script by direction and lifetime mode and hands both to
 * ScriptEvaluate, which gets a database from the connection factory and returns the server's reply
 * as an int. The counter holds the factory and disposes it when the factory supports async
 * disposal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.DistributedCache.Connection;

using StackExchange.Redis;

namespace TelnoVik.Talk.DistributedCache.Counter;

internal class RedisCounter : ITalkDistributedCounter, IAsyncDisposable
{
    /// <summary>
    /// The factory is kept for the counter's lifetime, and connections are requested from it on
    /// each operation rather than here.
    /// </summary>
    internal RedisCounter(IRedisConnectionFactory connectionFactory, ILogger<RedisCounter> logger)
    {
        _connectionFactory = connectionFactory;
        _logger = logger;
    }

    public async Task<int> Increment(string key, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart)
    {
        dynamic values = expirationTime.HasValue
                             ? new
                                 {
                                     key = key,
                                     expire = (int)expirationTime.Value.TotalSeconds,
                                     value = 1,
                                 }
                             : new
                                 {
                                     key = (RedisKey)key,
                                     value = 1,
                                 };
        return await ScriptEvaluate(_incrementByScripts[expirationMode], values);
    }

    /// <summary>
    /// The count is unsigned, so this can only raise the counter.
    /// </summary>
    public async Task<int> IncrementBy(string key, uint count, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart)
    {
        // The uint is widened to long so every count up to uint.MaxValue fits the 64-bit argument
        // that INCRBY takes.
        dynamic values = expirationTime.HasValue
                             ? new
                                 {
                                     key = key,
                                     value = (long)count,
                                     expire = (int)expirationTime.Value.TotalSeconds,
                                 }
                             : new
                                 {
                                     key = (RedisKey)key,
                                     value = (long)count,
                                 };
        return await ScriptEvaluate(_incrementByScripts[expirationMode], values);
    }

    /// <summary>
    /// Subtracts one and returns the new value; a missing key starts from zero, so the first call
    /// returns -1, and the counter may go below zero.
    /// </summary>
    public async Task<int> Decrement(string key, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart)
    {
        dynamic values = expirationTime.HasValue
                             ? new
                                 {
                                     key = key,
                                     expire = (int)expirationTime.Value.TotalSeconds,
                                     value = 1,
                                 }
                             : new
                                 {
                                     key = (RedisKey)key,
                                     value = 1,
                                 };
        return await ScriptEvaluate(_decrementByScripts[expirationMode], values);
    }

    /// <summary>
    /// Example: on a counter at 5, a count of 3 returns 2 and a count of 7 returns -2.
    /// </summary>
    public async Task<int> DecrementBy(string key, uint count, TimeSpan? expirationTime = null, TalkDistributedCounterMode expirationMode = TalkDistributedCounterMode.SetExpireAtStart)
    {
        dynamic values = expirationTime.HasValue
                             ? new
                                 {
                                     key = key,
                                     value = (long)count,
                                     expire = (int)expirationTime.Value.TotalSeconds,
                                 }
                             : new
                                 {
                                     key = (RedisKey)key,
                                     value = (long)count,
                                 };
        return await ScriptEvaluate(_decrementByScripts[expirationMode], values);
    }

    /// <summary>
    /// Sets or replaces the key's lifetime without touching its value; the span is truncated to
    /// whole seconds as in the other operations.
    /// </summary>
    public async Task SetExpiration(string key, TimeSpan expirationTime)
    {
        dynamic values = new
            {
                key = key,
                expire = (int)expirationTime.TotalSeconds,
            };
        await ScriptEvaluate(_expireScript, values);
    }

    /// <summary>
    /// Disposal is passed on only when the factory implements IAsyncDisposable; otherwise a
    /// completed task is returned.
    /// </summary>
    public ValueTask DisposeAsync()
    {
        return (_connectionFactory as IAsyncDisposable)?.DisposeAsync() ?? ValueTask.CompletedTask;
    }

    /// <summary>
    /// Every operation goes through here: the connection is ensured before each evaluation, and the
    /// members of values are bound by name to the script's @ placeholders.
    /// </summary>
    private async Task<int> ScriptEvaluate(LuaScript script, object? values)
    {
        var db = (await _connectionFactory.EnsureConnection()).GetDatabase();
        RedisResult result = await db.ScriptEvaluateAsync(script, values);
        // INCRBY and DECRBY reply with the counter's new value as a 64-bit integer, which is
        // converted to int here.
        return (int)result;
    }

    private readonly IRedisConnectionFactory _connectionFactory;
    private readonly ILogger<RedisCounter> _logger;

    /// <summary>
    /// Each mode picks how the script handles the lifetime: NoExpiration never touches it,
    /// SetExpireAtStart sets it only when the key has none yet, as after the call that creates it
    /// whatever its step, and SetExpireEveryInc resets it after every change. Each script runs
    /// atomically on the server, so no other instance can change the counter between INCRBY and
    /// EXPIRE.
    /// </summary>
    private readonly Dictionary<TalkDistributedCounterMode, LuaScript> _incrementByScripts =
        new()
            {
                {TalkDistributedCounterMode.NoExpiration, LuaScript.Prepare("local v = redis.call('INCRBY', @key, @value) return v")},
                {TalkDistributedCounterMode.SetExpireAtStart, LuaScript.Prepare("local v = redis.call('INCRBY', @key, @value) if redis.call('TTL', @key) == -1 then redis.call('EXPIRE', @key, @expire) end return v")},
                {TalkDistributedCounterMode.SetExpireEveryInc, LuaScript.Prepare("local v = redis.call('INCRBY', @key, @value) redis.call('EXPIRE', @key, @expire) return v")},
            };

    /// <summary>
    /// Decrements reuse the increment modes, so a counter first created by a decrement also gets its
    /// lifetime under SetExpireAtStart.
    /// </summary>
    private readonly Dictionary<TalkDistributedCounterMode, LuaScript> _decrementByScripts =
        new()
            {
                {TalkDistributedCounterMode.NoExpiration, LuaScript.Prepare("local v = redis.call('DECRBY', @key, @value) return v")},
                {TalkDistributedCounterMode.SetExpireAtStart, LuaScript.Prepare("local v = redis.call('DECRBY', @key, @value) if redis.call('TTL', @key) == -1 then redis.call('EXPIRE', @key, @expire) end return v")},
                {TalkDistributedCounterMode.SetExpireEveryInc, LuaScript.Prepare("local v = redis.call('DECRBY', @key, @value) redis.call('EXPIRE', @key, @expire) return v")},
            };

    /// <summary>
    /// Used only by SetExpiration; EXPIRE replaces any lifetime the key already has.
    /// </summary>
    private readonly LuaScript _expireScript = LuaScript.Prepare("redis.call('EXPIRE', @key, @expire)");
}
