/*
 * Groups the pipe API's entry points for events, arbitrary typed messages and producer
 * registration, each addressed by source id and topic key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Kontur.Metrika.ApiClient.Results;

namespace Kontur.Metrika.Api.Producer.ApiClient
{
	public interface IEventsPipeApiClient
	{
		IEventsChannel EventsChannel { get; }
		IMessagesChannel MessagesChannel { get; }
		IEventProducers Producers { get; }
	}

	public interface IEventsChannel
	{
		/// <summary>
		/// This overload names a producer and returns a Guid in its result; the other overload
		/// returns no value.
		/// </summary>
		Task<ApiResult<Guid>> SendEventsAsync(string producerId, string sourceId, string topicKey, IEnumerable<Dto.Events.Event> events);

		Task<ApiResult> SendEventsAsync(string sourceId, string topicKey, IEnumerable<Dto.Events.Event> events);
	}

	public interface IMessagesChannel
	{
		Task<ApiResult> SendMessagesAsync<T>(string sourceId, string topicKey, IEnumerable<T> messages);

		/// <summary>
		/// Same as above, but also names the topic date.
		/// </summary>
		Task<ApiResult> SendMessagesAsync<T>(string sourceId, string topicKey, IEnumerable<T> messages, DateTime topicDate);
	}

	public interface IEventProducers
	{
		Task<ApiResult<Guid>> RegisterNewProducerAsync(string sourceId, string topicKey);
	}
}
