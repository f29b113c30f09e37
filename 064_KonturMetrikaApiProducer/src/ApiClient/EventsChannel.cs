/*
 * Sends batches of events to a source and topic, either under an existing producer id or without
 * one, after checking each event with one EventValidator created per channel. Both send paths
 * materialise the input once and stop at the first invalid event, returning a BadRequest failure
 * without sending anything. Otherwise they POST the list through the shared API client. The
 * producer-scoped path also reads a producer id back from the response, while the other returns
 * the plain result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Kontur.Metrika.Api.Producer.ApiClient.Dto;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events.Validators;
using Kontur.Metrika.ApiClient;
using Kontur.Metrika.ApiClient.Results;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Strategies;

namespace Kontur.Metrika.Api.Producer.ApiClient
{
	internal class EventsChannel : IEventsChannel
	{
		public EventsChannel(IApiClient apiClient)
		{
			this.apiClient = apiClient;
			this.eventValidator = new EventValidator();
		}

		public async Task<ApiResult<Guid>> SendEventsAsync(
			string producerId,
			string sourceId,
			string topicKey,
			IEnumerable<ApiClient.Dto.Events.Event> events)
		{
			// Materialising once lets validation and the request body use the same list, so a lazy
			// or one-shot sequence is not enumerated twice.
			var enumerableEvents = events as IList<ApiClient.Dto.Events.Event> ?? events.ToList();
			var uri = new RequestUrlBuilder("v1")
				.AppendToPath("sources")
				.AppendToPath(sourceId)
				.AppendToPath("topics")
				.AppendToPath(topicKey)
				.AppendToPath("producers")
				.AppendToPath(producerId)
				.AppendToPath("events");
			var validationError = ValidateEvents(enumerableEvents);
			if (validationError != null)
				return ApiResult<Guid>.Failed(
					new InvalidArgumentsFailure(validationError, "events"),
					ResponseCode.BadRequest);
			var request = ApiRequest.Post(
				uri.Build(),
				enumerableEvents,
				Strategy.Sequential3);
			var apiResult = await this.apiClient.SendRequestAsync(request).ConfigureAwait(false);
			var producerIdResult = apiResult.DeserializePayloadTo<ProducerIdResponse>();

			// An empty id in an otherwise readable response is turned into a deserialization
			// failure.
			return producerIdResult.ConvertValue(x => x.ProducerId)
				.ToFailureWhenValue(
					pid => pid == Guid.Empty,
					_ => new ResponseDeserializationFailure("Response doesn't contain producer id"));
		}

		public async Task<ApiResult> SendEventsAsync(
			string sourceId,
			string topicKey,
			IEnumerable<ApiClient.Dto.Events.Event> events)
		{
			var enumerableEvents = events as IList<ApiClient.Dto.Events.Event> ?? events.ToList();
			var uri = new RequestUrlBuilder("v1")
				.AppendToPath("sources")
				.AppendToPath(sourceId)
				.AppendToPath("topics")
				.AppendToPath(topicKey)
				.AppendToPath("events");
			var validationError = ValidateEvents(enumerableEvents);
			if (validationError != null)
				return ApiResult.Failed(
					new InvalidArgumentsFailure(validationError, "events"),
					ResponseCode.BadRequest);

			var request = ApiRequest.Post(
				uri.Build(),
				enumerableEvents,
				Strategy.Sequential3);

			var apiResult = await this.apiClient.SendRequestAsync(request).ConfigureAwait(false);

			return apiResult.GetResult();
		}

		/// <summary>
		/// Returns the errors of the first event that has any, joined with newlines, or null when
		/// every event passes; an empty batch yields null and is still sent.
		/// </summary>
		private string ValidateEvents(IEnumerable<ApiClient.Dto.Events.Event> events)
		{
			foreach (var @event in events)
			{
				var errors = eventValidator.Validate(@event).ToList();
				if (errors.Count > 0)
					return string.Join(Environment.NewLine, errors);
			}

			return null;
		}

		private readonly IApiClient apiClient;
		private readonly EventValidator eventValidator;
	}
}
