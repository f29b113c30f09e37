/*
 * Turns MongoDB driver command and connection events into System.Diagnostics.Metrics counters and
 * histograms on one static meter. A command start builds a tag list of command name, server
 * endpoint and collection, stores it under the request id, and counts the command as started and
 * in progress. Later events find those tags by the same id. Success and failure add an outcome tag
 * and record elapsed time, and failures are also counted by exception type. A received reply or a
 * failed receive decrements the in-progress count and removes the stored tags; a received reply
 * also records its size.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Metrics;
using System.Linq;
using System.Reflection;

using MongoDB.Driver.Core.Events;
using MongoDB.Driver.Core.Misc;

namespace TelnoVik.Talk.MongoDb.Extensions.Diagnostics;

public class MongoDiagnosticSubscriber : IEventSubscriber
{
    internal const string MongoMeterName = "mongodb";
    private const string Prefix = "mongodb";
    private const int CommandSizeLimit = 10485760;

    public MongoDiagnosticSubscriber()
    {
        // The driver's reflection subscriber maps each event type to the non-public instance
        // Handle overload whose parameter is that type. Events with no such overload get no
        // handler.
        _subscriber = new ReflectionEventSubscriber(this, "Handle", BindingFlags.NonPublic | BindingFlags.Instance);
    }

    /// <summary>
    /// Returns false when no Handle overload exists for TEvent, so the driver skips that event
    /// type.
    /// </summary>
    public bool TryGetEventHandler<TEvent>(out Action<TEvent> handler)
    {
        return _subscriber.TryGetEventHandler(out handler);
    }

    private void Handle(ConnectionSentMessagesEvent @event)
    {
        // Counts a sent message only when its request is tracked and its length exceeds 10,485,760
        // bytes. A length of exactly that many bytes is not counted.
        if (_requests.TryGetValue(@event.RequestId, out var tags) && @event.Length > CommandSizeLimit)
            _largeCommandCounter.Add(1, tags);
    }

    private void Handle(ConnectionReceivedMessageEvent @event)
    {
        // A reply's ResponseTo carries the id of the request it answers. Removing the entry here
        // ends tracking, so in-flight metrics are not double-decremented.
        if (_requests.TryRemove(@event.ResponseTo, out var tags))
        {
            _responseSize.Record(@event.Length, tags);
            _requestInProgressCounter.Add(-1, tags);
        }
    }

    private void Handle(ConnectionReceivingMessageFailedEvent @event)
    {
        // A failed receive still releases the in-progress slot, or the up-down counter would keep
        // growing.
        if (_requests.TryRemove(@event.ResponseTo, out var tags))
            _requestInProgressCounter.Add(-1, tags);
    }

    private void Handle(CommandStartedEvent @event)
    {
        var collection = "null";
        // The collection is the string stored under the command-name key, e.g. { find: "users" }
        // gives "users". For { ping: 1 } the value is not a string, so the tag stays "null".
        if (@event.Command.TryGetValue(@event.CommandName, out var commandName) && commandName.IsString)
            collection = commandName.AsString;
        var tags = new TagList
            {
                { TagsName.CommandName, @event.CommandName },
                { TagsName.Server, @event.ConnectionId.ServerId?.EndPoint },
                { TagsName.Collection, collection }
            };
        // TryAdd keeps the first tags if a request id is already present.
        _requests.TryAdd(@event.RequestId, tags);
        _commandCounter.Add(1, tags);
        _requestInProgressCounter.Add(1, tags);
    }

    private void Handle(CommandSucceededEvent @event)
    {
        if (_requests.TryGetValue(@event.RequestId, out var tags))
        {
            tags.Add(TagsName.CommandSucceeded, true);
            // Elapsed time is truncated to whole milliseconds, e.g. 12.9 ms is recorded as 12.
            _commandElapsed.Record((long)@event.Duration.TotalMilliseconds, tags);
        }
    }

    private void Handle(CommandFailedEvent @event)
    {
        if (_requests.TryGetValue(@event.RequestId, out var tags))
        {
            tags.Add(TagsName.CommandSucceeded, false);
            _commandElapsed.Record((long)@event.Duration.TotalMilliseconds, tags);
            // A new tag list copied from the stored tags carries the exception's full type name,
            // so only the failure counter gets that tag.
            var tagList = new TagList(tags.ToArray())
                {
                    {TagsName.ExceptionType, @event.Failure.GetType().FullName}
                };
            _commandFailed.Add(1, tagList);
        }
    }

    [SuppressMessage("Usage", "CA2213:Disposable fields should be disposed", Justification = "Static variable")]
    private static readonly Meter Meter = new Meter(MongoMeterName, "1.0");

    private readonly ReflectionEventSubscriber _subscriber;

    private readonly Counter<int>  _commandCounter       = Meter.CreateCounter<int>("mongodb_commands_total");
    private readonly Histogram<long> _commandElapsed      = Meter.CreateHistogram<long>("mongodb_commands_elapsed_bucket_ms_total");
    private readonly Counter<int>  _commandFailed        = Meter.CreateCounter<int>("mongodb_commands_fail_total");
    private readonly Counter<int>  _largeCommandCounter  = Meter.CreateCounter<int>("mongodb_commands_large_total");
    private readonly ConcurrentDictionary<int, TagList> _requests              = new ConcurrentDictionary<int, TagList>();
    private readonly Histogram<int>  _responseSize        = Meter.CreateHistogram<int>("mongodb_commands_response_size_bytes");

    private readonly UpDownCounter<int> _requestInProgressCounter = Meter.CreateUpDownCounter<int>("mongodb_commands_inprogress_total");

    private static class TagsName
    {
        public const string Collection       = "mongodb_collection";
        public const string CommandName      = "mongodb_commandName";
        public const string CommandSucceeded = "mongodb_commandSucceeded";
        public const string ExceptionType    = "mongodb_exceptionType";
        public const string Server           = "mongodb_mongoServer";
    }
}
