/*
 * Lazily opens one shared Redis connection and reopens it once it reports disconnected.
 * EnsureConnection is double-checked: it first tries a lock-free fast path, then takes a
 * single-slot semaphore so only one caller rebuilds the connection at a time.
 */
using Microsoft.Extensions.Logging;

using StackExchange.Redis;

namespace TelnoVik.Talk.DistributedCache.Connection;

internal class RedisConnectionFactory : IRedisConnectionFactory, IAsyncDisposable
{
    private readonly string _connectionString;
    private readonly string _clientName;
    private readonly ILogger<RedisConnectionFactory> _logger;
    private readonly SemaphoreSlim _connectionLock = new(1, 1);
    private ConnectionMultiplexer? _connection;

    internal RedisConnectionFactory(string connectionString, string clientName, ILogger<RedisConnectionFactory> logger)
    {
        _connectionString = connectionString;
        _clientName = clientName;
        _logger = logger;
    }

    public async Task<ConnectionMultiplexer> EnsureConnection()
    {
        if (_connection?.IsConnected == true)
            return _connection;

        // Callers that missed the fast path queue here. The second IsConnected check stops each of
        // them from reconnecting after the first one has already done so.
        await _connectionLock.WaitAsync();
        try
        {
            if (_connection?.IsConnected == true)
                return _connection;

            // An existing but disconnected multiplexer is disposed and cleared before a new one is
            // made, so a failing ConnectAsync leaves the field null rather than stale.
            if (_connection != null)
            {
                await _connection.DisposeAsync();
                _connection = null;
            }

            var options = ConfigurationOptions.Parse(_connectionString);
            options.ClientName = _clientName;

            _connection = await ConnectionMultiplexer.ConnectAsync(options);
            _connection.ErrorMessage += (_, args) => _logger.LogError("Ошибка Redis: {errorMessage}", args.Message);
            return _connection;
        }
        finally
        {
            _connectionLock.Release();
        }
    }

    public ValueTask DisposeAsync()
    {
        if (_connection is null)
            return ValueTask.CompletedTask;

        _connection.Dispose();
        _connection = null;
        return ValueTask.CompletedTask;
    }
}
