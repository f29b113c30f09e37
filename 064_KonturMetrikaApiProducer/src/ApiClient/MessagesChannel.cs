/*
 * Posts arbitrary messages to a topic with the newline-delimited JSON media type, optionally with
 * a date segment in the path. Both public overloads only build the URI and delegate to one private
 * sender. That sender turns the messages into a payload and returns the API client's result.
 * Strings are concatenated into one newline-terminated body, and other types are passed as a list
 * to the protocol's serializers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Kontur.Metrika.ApiClient;
using Kontur.Metrika.ApiClient.Results;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Strategies;

namespace Kontur.Metrika.Api.Producer.ApiClient
{
	public class MessagesChannel : IMessagesChannel
    {
        const string MediaType = "application/x-ndjson";
	    const string RecordDelimiter = "\n";
	    const string EventDateFormat = "yyyy-MM-dd";
        private readonly IApiClient apiClient;

		public MessagesChannel(IApiClient apiClient)
		{
			this.apiClient = apiClient;
		}

	    public async Task<ApiResult> SendMessagesAsync<T>(
            string sourceId,
            string topicKey,
            IEnumerable<T> messages)
	    {
            var uri = new RequestUrlBuilder("v1")
                .AppendToPath("sources")
                .AppendToPath(sourceId)
                .AppendToPath("topics")
                .AppendToPath(topicKey)
                .AppendToPath("messages")
                .Build();

            return await SendMessagesAsync(uri, messages)
                .ConfigureAwait(false);
        }

        public async Task<ApiResult> SendMessagesAsync<T>(
            string sourceId,
            string topicKey,
            IEnumerable<T> messages,
            DateTime topicDate)
        {
            // The date segment comes first in the path, formatted as yyyy-MM-dd, so the time of
            // day is dropped.
            var uri = new RequestUrlBuilder("v1")
                .AppendToPath("date")
                .AppendToPath(topicDate.ToString(EventDateFormat))
                .AppendToPath("sources")
                .AppendToPath(sourceId)
                .AppendToPath("topics")
                .AppendToPath(topicKey)
                .AppendToPath("messages")
                .Build();

            return await SendMessagesAsync(uri, messages)
                .ConfigureAwait(false);
        }

        private async Task<ApiResult> SendMessagesAsync<T>(
            Uri uri, 
            IEnumerable<T> messages)
        {
            var messagesEnumerable = GetPayload(messages);
            var request = ApiRequest.Post(
                uri,
                messagesEnumerable,
                Strategy.Sequential3,
                new System.Net.Http.Headers.MediaTypeHeaderValue(MediaType));

            var apiResult = await apiClient.SendRequestAsync(request)
                .ConfigureAwait(false);

            return apiResult.GetResult();
        }

        private object GetPayload<T>(IEnumerable<T> messages)
        {
            // String messages are joined into a single body string instead of being handed to the
            // serializers as a list.
            if(typeof(T) == typeof(string))
            {
                return JoinToString(messages as IEnumerable<string>);
            }
            // Other inputs are materialised to a list unless they already implement IList<T>.
            var messagesList = messages as IList<T>;
            return messagesList ?? messages.ToList();
        }

        /// <summary>
        /// Every message is followed by the delimiter, including the last: ["a","b"] gives
        /// "a\nb\n", an empty sequence gives an empty string, and a null message adds only the
        /// delimiter.
        /// </summary>
        private string JoinToString(IEnumerable<string> messages)
        {
            var builder = new StringBuilder();
            foreach(var message in messages)
            {
                builder.Append(message);
                builder.Append(RecordDelimiter);
            }
            return builder.ToString();
        }
    }
}
