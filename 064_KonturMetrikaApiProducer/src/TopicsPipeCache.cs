/*
 * Keeps one disposable pipe per topic, created on first request by a factory from that topic's
 * settings, the shared event context and the enablement check. Topics with no registered settings
 * get TopicSettings.Default. Later requests for the same topic return the cached pipe. Dispose
 * runs once and disposes every pipe cached at that moment.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Kontur.Metrika.Api.Producer.Models;
using Kontur.Metrika.Api.Producer.Pipe;
using Vostok.Commons.Threading;

namespace Kontur.Metrika.Api.Producer
{
    internal class TopicsPipeCache : IDisposable
    {
        /// <summary>
        /// Read-only view; the owner may still add entries, which then apply to topics not yet
        /// cached.
        /// </summary>
        private readonly IReadOnlyDictionary<Topic, TopicSettings> topicSettings;
        private readonly ConcurrentDictionary<Topic, IDisposableTopicPipe> pipesCache;
        private readonly EventContext eventContext;
        private readonly AtomicBoolean isDisposed;
        private readonly ITopicPipeFactory topicPipeFactory;
        private readonly Func<bool> topicsEnabled;


        public TopicsPipeCache(EventContext eventContext, IReadOnlyDictionary<Topic, TopicSettings> topicSettings, ITopicPipeFactory topicPipeFactory)
            : this(eventContext, topicSettings, topicPipeFactory, () => true)
        {
        }

        public TopicsPipeCache(EventContext eventContext, IReadOnlyDictionary<Topic, TopicSettings> topicSettings, ITopicPipeFactory topicPipeFactory, Func<bool> topicsEnabled)
        {
            this.eventContext = eventContext;
            this.topicPipeFactory = topicPipeFactory;
            this.topicsEnabled = topicsEnabled;
            this.topicSettings = topicSettings;
            isDisposed = new AtomicBoolean(false);
            pipesCache = new ConcurrentDictionary<Topic, IDisposableTopicPipe>();
        }

        public ITopicPipe GetPipeForTopic(Topic topic)
        {
            // ConcurrentDictionary.GetOrAdd stores and returns one pipe per topic even when
            // several threads request a new topic at once.
            return pipesCache.GetOrAdd(topic, x =>
            {
                if (!topicSettings.TryGetValue(topic, out var settings))
                    settings = TopicSettings.Default;
                return topicPipeFactory.CreateTopicPipe(topic, settings, eventContext, topicsEnabled);
            });
        }

        public void Dispose()
        {
            if (!isDisposed.TrySetTrue())
                return;
            // Enumerating a ConcurrentDictionary is allowed while other threads add to it.
            foreach (var pipeRecord in pipesCache)
                pipeRecord.Value.Dispose();
        }
    }
}
