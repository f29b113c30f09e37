/*
 * Gates TCP connections by remote address. An address may hold only one connection that has not
 * yet sent SIP data. A connection that closes while still pending is banned for a period, 60
 * minutes unless given. HasSipData clears the pending entry, so a later close causes no ban.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.SipGateway.Fork;

internal class TcpSpamDetectionService
{
    public TcpSpamDetectionService(ILogger logger, TimeSpan? banPeriod = null)
    {
        _banPeriod = banPeriod ?? TimeSpan.FromMinutes(60);
        _logger = logger;
    }

    public bool ApproveConnection(IPEndPoint endPoint)
    {
        // The ban runs from the disconnect time: with the default period, a ban set at 10:00
        // rejects connections until 11:00. Expired entries stay in the map but are ignored.
        if (_bannedList.TryGetValue(endPoint.Address, out var banTime)
            && banTime.Add(_banPeriod) > DateTime.Now)
            return false;

        // The check is by address only, so a second port from the same address is rejected while
        // the first connection is pending.
        if (_newConnections.TryGetValue(endPoint.Address, out _))
        {
            _logger.LogInformation("{address} клиент отклонен так как есть паралельное подключение без трафика", endPoint.Address);
            return false;
        }

        _newConnections.TryAdd(endPoint.Address, endPoint);

        return true;
    }

    public void Disconnected(IPEndPoint endPoint)
    {
        // Removing by key and value matches only when the stored endpoint equals this one in both
        // address and port. Closing a different connection from the same address therefore bans
        // nothing.
        if (_newConnections.TryRemove(new KeyValuePair<IPAddress, object>(endPoint.Address, endPoint)))
        {
            // A repeated ban overwrites the time, restarting the period from now.
            _bannedList.AddOrUpdate(endPoint.Address, _ => DateTime.Now, (_, _) => DateTime.Now);

            _logger.LogInformation("{address} клиент ушел в бан", endPoint.Address);
        }
    }

    public void HasSipData(IPEndPoint endPoint)
    {
        // Removal is by address alone, regardless of which port sent the data.
        _newConnections.TryRemove(endPoint.Address, out _);
    }

    private readonly ILogger   _logger;
    private readonly TimeSpan  _banPeriod;
    private        ConcurrentDictionary<IPAddress, object>   _newConnections = new();
    private        ConcurrentDictionary<IPAddress, DateTime> _bannedList     = new();
}
