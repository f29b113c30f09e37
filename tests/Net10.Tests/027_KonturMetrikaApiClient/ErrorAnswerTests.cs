using System;
using System.Threading.Tasks;
using Kontur.Metrika.ApiClient;
using Kontur.Metrika.ApiClient.Results;
using Kontur.Metrika.ApiClient.Serialization;
using Tests.KonturMetrikaApiProducer;
using Vostok.Clusterclient.Core;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Transport;
using Vostok.Logging.Abstractions;
using Xunit;

namespace Tests.KonturMetrikaApiClient
{
    public class ErrorAnswerTests
    {
        [Fact]
        public async Task An_error_answer_with_a_body_becomes_an_api_failure_with_its_type_and_message()
        {
            // A 404 whose JSON body carries the error type and message the failure is expected to
            // expose.
            using var service = new MetrikaStandIn {AnswerCode = 404, AnswerJson = "{\"errorType\":\"TopicNotFound\",\"message\":\"no topic metrics\"}"};
            var log = new SilentLog();
            var cluster = new ClusterClient(log, config =>
            {
                config.SetupExternalUrl(service.Url);
                config.SetupUniversalTransport();
            });
            var protocol = ExchangeProtocol.GetDefault(log);
            var client = new ApiClient(cluster, new ApiClientOptions(), protocol, protocol, log);

            var response = await client.SendRequestAsync(ApiRequest.Get(new Uri("v1/topics/metrics", UriKind.Relative)));
            var result = response.GetResult();

            // An error status gives a failed result rather than an exception; only EnsureSuccess
            // throws.
            Assert.True(result.IsFailed);
            var failure = Assert.IsType<ApiFailure>(result.Failure);
            Assert.Equal(ResponseCode.NotFound, failure.ResponseCode);
            Assert.Equal("TopicNotFound", failure.ErrorType);
            // Contains rather than Equal: the failure message need only include the body's
            // message.
            Assert.Contains("no topic metrics", failure.ErrorMessage);
            Assert.Throws<ApiFailureException>(() => result.EnsureSuccess());
        }
    }
}
