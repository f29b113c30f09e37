/*
 * Registers a new producer for a source and topic by POSTing to
 * v1/sources/{sourceId}/topics/{topicKey}/producers/new through the injected API client, then
 * reads the producer id out of the deserialized response body.
 */
using Kontur.Metrika.Api.Producer.ApiClient.Dto;
using Kontur.Metrika.ApiClient;
using Kontur.Metrika.ApiClient.Results;
using System;
using System.Threading.Tasks;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Strategies;

namespace Kontur.Metrika.Api.Producer.ApiClient
{
	internal class EventProducers : IEventProducers
	{
		public EventProducers(IApiClient apiClient)
		{
			this.apiClient = apiClient;
		}

		public async Task<ApiResult<Guid>> RegisterNewProducerAsync(string sourceId, string topicKey)
		{
			var uri = new RequestUrlBuilder("v1")
				.AppendToPath("sources")
				.AppendToPath(sourceId)
				.AppendToPath("topics")
				.AppendToPath(topicKey)
				.AppendToPath("producers")
				.AppendToPath("new")
				.Build();

			var request = ApiRequest.Post(uri, Strategy.Sequential3);

			var apiResult = await this.apiClient.SendRequestAsync(request).ConfigureAwait(false);
			var producerIdResult = apiResult.DeserializePayloadTo<ProducerIdResponse>();

			// A response that deserializes but carries Guid.Empty is mapped by ToFailureWhenValue
			// to a ResponseDeserializationFailure instead of an empty id.
			return producerIdResult.ConvertValue(x => x.ProducerId).ToFailureWhenValue(producerId => producerId == Guid.Empty,
				_ => new ResponseDeserializationFailure("Response doesn't contain producer id"));
		}

		private readonly IApiClient apiClient;
	}
}
