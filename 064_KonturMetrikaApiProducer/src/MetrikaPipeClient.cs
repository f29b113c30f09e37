/*
 * Hands out per-topic pipes that send over one shared events channel, and offers static entry
 * points for the builder and for synchronous clients. Context and topic settings are set first.
 * The first Topic call then lazily creates a TopicsPipeCache from the current context, the
 * settings dictionary, the enablement check and a pipe factory wrapping a periodical sender over
 * the channel. Once the cache exists, SetContext throws, and pipes are reused per source and topic
 * key. Dispose runs once and disposes the cache, after which Topic returns pipes that only log an
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kontur.Metrika.Api.Producer.ApiClient;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events.AppContextModels;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events.Validators.AppContextValidators;
using Kontur.Metrika.Api.Producer.Models;
using Kontur.Metrika.Api.Producer.Pipe;
using Kontur.Metrika.Api.Producer.Pipe.EventSending;
using Kontur.Metrika.Api.Producer.Utils;
using Vostok.Commons.Threading;
using Vostok.Logging.Abstractions;

namespace Kontur.Metrika.Api.Producer
{
    public class MetrikaPipeClient : IMetrikaPipeClient, IDisposable
    {
        /// <summary>
        /// One clock shared by all instances, passed to every periodical sender factory this class
        /// creates.
        /// </summary>
        private static readonly IClock Clock = new Clock();

        private readonly ILog log;

        private readonly IEventsChannel eventsChannel;

        private readonly Func<bool> isEnabled;

        /// <summary>
        /// Lets cleanup run once even when Dispose is called repeatedly or from several threads.
        /// </summary>
        private readonly AtomicBoolean isDisposed;

        private readonly Dictionary<Topic, TopicSettings> pipesSettings;
        
        /// <summary>
        /// Null until the first Topic call; once it is set, SetContext refuses further changes.
        /// </summary>
        private TopicsPipeCache pipesCache;

        private EventContext eventContext;

        public static MetrikaPipeClientBuilder StartBuilder(ILog logger) => new MetrikaPipeClientBuilder(logger);

        /// <summary>
        /// Sync clients send each call straight through the channel instead of going through topic
        /// pipes.
        /// </summary>
        public static IMetrikaPipeSyncClient CreateSyncClientByEndPoint(Uri uri, TimeSpan timeout, ILog logger)
            => new MetrikaPipeSyncClient(EventsPipeApiClient.CreateByEndPoint(uri, timeout, logger).EventsChannel);

        public static IMetrikaPipeSyncClient CreateSyncClientBySingular(TimeSpan timeout, ILog log)
            => new MetrikaPipeSyncClient(EventsPipeApiClient.CreateBySingular(timeout, log).EventsChannel);

        /// <summary>
        /// Always enabled, and takes the given HttpClient instead of the builder's cluster client
        /// setup.
        /// </summary>
        internal static IMetrikaPipeClient CreateByHttpClient(Uri uri, System.Net.Http.HttpClient httpClient, TimeSpan timeout, ILog log) 
            => new MetrikaPipeClient(EventsPipeApiClient.CreateByHttpClient(uri, httpClient, timeout, log).EventsChannel, () => true, log);

        internal MetrikaPipeClient(IEventsChannel eventsChannel, ILog log)
            : this(eventsChannel, () => true, log)
        {
        }

        internal MetrikaPipeClient(IEventsChannel eventsChannel, Func<bool> isEnabled, ILog log)
        {
            this.eventsChannel = eventsChannel;
            this.isEnabled = isEnabled;
            this.log = log;
            
            pipesSettings = new Dictionary<Topic, TopicSettings>();
            // Context used when SetContext is never called.
            eventContext = new EventContext(null, null);
            isDisposed = new AtomicBoolean(false);
        }

        public IMetrikaPipeClient SetContext(EventContext context)
        {
            if (pipesCache != null)
                throw new MetrikaPipeClientConfigurationException("set context should be called before any call of Topic method");
            // Validation comes before the assignment, so a rejected context leaves the previous
            // one in place.
            ValidateAppContextOrDie(context.AppContext);
            eventContext = context;
            return this;
        }

        public IMetrikaPipeClient SetTopicSettings(string source, string topicKey, TopicSettings settings)
        {
            var topic = new Topic(source, topicKey);
            // The cache keeps a reference to this same dictionary, so settings added after the
            // first Topic call still apply to topics whose pipe is not yet created. Adding the
            // same source and key twice makes Dictionary.Add throw.
            pipesSettings.Add(topic, settings);
            return this;
        }
        
        public ITopicPipe Topic(string source, string topicKey)
        {
            // The disposed cache is not touched; the returned pipe's callback logs an error
            // instead.
            if (isDisposed)
                return new FakeTopicPipe(() => log.Error("can't push event to disposed pipe"));
            if (pipesCache == null)
                pipesCache = CreateTopicPipeCache(isEnabled);
            var topic = new Topic(source, topicKey);
            return pipesCache.GetPipeForTopic(topic);
        }

        public void Dispose()
        {
            // TrySetTrue succeeds only for the first caller, so a second Dispose returns without
            // disposing the cache again.
            if (!isDisposed.TrySetTrue()) 
                return;
            pipesCache?.Dispose();
        }

        private TopicsPipeCache CreateTopicPipeCache(Func<bool> topicsEnabled)
        {
            var factory = new TopicPipeFactory(new PeriodicalEventsSenderFactory(eventsChannel, Clock, log), log);
            return new TopicsPipeCache(eventContext, pipesSettings, factory, topicsEnabled);
        }
        
        /// <summary>
        /// A null app context passes as is. Otherwise all validator errors are gathered into one
        /// message, e.g. two errors give a header line plus two "- error." lines, and thrown as a
        /// configuration exception.
        /// </summary>
        private static void ValidateAppContextOrDie(ApplicationContext appContext)
        {
            if (appContext == null)
                return;
            var appContextValidator = new AppContextValidator();
            var errors = appContextValidator.Validate(appContext).ToList();
            if (errors.Count == 0)
                return;
            var errorBuilder = new StringBuilder();
            errorBuilder.AppendLine("invalid app context. See next errors:");
            foreach (var error in errors)
                errorBuilder.AppendLine($"- {error}.");
            throw new MetrikaPipeClientConfigurationException(errorBuilder.ToString());
        }
    }
}
