/*
 * Builds the client entry point. A cluster client is set up for a fixed endpoint, for discovery by
 * service name, or over a supplied HttpClient. It is wrapped in one ApiClient with a shared
 * exchange protocol, and that ApiClient is handed to the events, messages and producers channels.
 * Every factory uses a sequential request strategy with the given fixed timeout.
 */
using System;
using System.Net.Http;
using Vostok.Clusterclient.Core;
using System.Text;
using Kontur.Metrika.ApiClient;
using Kontur.Metrika.ApiClient.Serialization;
using Kontur.Metrika.ApiClient.Serialization.Serializers;
using Kontur.Metrika.Api.Producer.Transport;
using Vostok.Clusterclient.Core.Strategies;
using Vostok.Clusterclient.Core.Strategies.TimeoutProviders;
using Vostok.Clusterclient.Tracing;
using Vostok.Clusterclient.Transport;
using Vostok.Logging.Abstractions;
using Vostok.Logging.Tracing;
using Vostok.Telemetry.Kontur;
using Vostok.Tracing;
using Vostok.Tracing.Kontur;
using Vostok.Clusterclient.Singular;

namespace Kontur.Metrika.Api.Producer.ApiClient
{
	public class EventsPipeApiClient : IEventsPipeApiClient
	{
		public static IEventsPipeApiClient CreateByEndPoint(Uri endPoint, TimeSpan timeout, ILog log, EventsPipeApiClientSettings options = null)
		{
			// Spans go to a DevNullSpanSender, while the tracer is still used to add tracing
			// properties to log records.
			var sender = new Vostok.Tracing.Abstractions.DevNullSpanSender();
			var tracer = new KonturTracer(new TracerSettings(sender), log);
			// The log is rewrapped before the cluster client is built, so the client's own records
			// carry tracing properties too.
			log = log.WithTracingProperties(tracer);
			var clusterClient = new global::Vostok.Clusterclient.Core.ClusterClient(log, s =>
			{
				s.SetupExternalUrl(endPoint);
				s.SetupUniversalTransport();
				s.SetupDistributedTracing(tracer);
				s.DefaultRequestStrategy = new SequentialRequestStrategy(new FixedTimeoutsProvider(timeout));
			});

			return new EventsPipeApiClient(clusterClient, log, options);
		}
		
		public static IEventsPipeApiClient CreateBySingular(TimeSpan timeout, ILog log, EventsPipeApiClientSettings options = null)
		{
			var tracer = KonturTracerProvider.Get();
			log = log.WithTracingProperties(tracer);
			var clusterClient = new global::Vostok.Clusterclient.Core.ClusterClient(log, s =>
			{
				s.SetupSingular(new SingularClientSettings("Metrika.Pipe.Api"));
				s.SetupUniversalTransport();
				s.SetupDistributedTracing(tracer);
				s.DefaultRequestStrategy = new SequentialRequestStrategy(new FixedTimeoutsProvider(timeout));
			});

			return new EventsPipeApiClient(clusterClient, log, options);
		}

		/// <summary>
		/// Unlike the other factories, this one sets up no tracing or log enrichment and uses the
		/// supplied HttpClient as the transport.
		/// </summary>
		internal static IEventsPipeApiClient CreateByHttpClient(Uri endPoint, HttpClient client, TimeSpan timeout, ILog log, EventsPipeApiClientSettings options = null)
		{
			var clusterClient = new global::Vostok.Clusterclient.Core.ClusterClient(log, s =>
			{
				s.SetupExternalUrl(endPoint);
				s.Transport = new StandardHttpClientTransport(client);
				s.DefaultRequestStrategy = new SequentialRequestStrategy(new FixedTimeoutsProvider(timeout));
			});

			return new EventsPipeApiClient(clusterClient, log, options);
		}

		public EventsPipeApiClient(IClusterClient clusterClient, ILog log, EventsPipeApiClientSettings options = null)
		{
			var apiClientOptions = new ApiClientOptions();
			// Without settings, logging of serialized content keeps the ApiClientOptions default.
			if (options != null)
				apiClientOptions.Debugging.LogSerializedContent = options.LogEventsBeforeSend;

			// Serializers are registered in this order; the JSON serializer receives
			// MaxEventSizeInBytes (450,000) and the log.
			var protocol = ExchangeProtocol.Build(builder => builder
				.AddSerializer(new JsonContentSerializer(log, MaxEventSizeInBytes))
				.AddSerializer(new NdJsonContentSerializer())
				.AddSerializer(new BytesToContentSerializer())
				.AddSerializer(new StringToContentSerializer(Encoding.UTF8))
			);
			// The same protocol instance is passed for both protocol parameters.
			var apiClient = new global::Kontur.Metrika.ApiClient.ApiClient(clusterClient, apiClientOptions, protocol, protocol, log);

			EventsChannel = new EventsChannel(apiClient);
			MessagesChannel = new MessagesChannel(apiClient);
			Producers = new EventProducers(apiClient);
		}

		public IEventsChannel EventsChannel { get; }
		public IMessagesChannel MessagesChannel { get; }
		public IEventProducers Producers { get; }

		private const int MaxEventSizeInBytes = 450_000;
	}
}
