/*
 * Drives the Metrika producer clients against MetrikaStandIn, whose recorded requests the tests
 * take one at a time with Next. The sync client sends when it is called and returns a result. The
 * pipe client built by StartPipe queues pushed events per topic, sends them in the background and
 * drains its queue on dispose. EventsPipeApiClient sends raw messages as NDJSON. The asserts read
 * the method, path, content type and body of each recorded request.
 */
using System;
using System.Threading.Tasks;
using Kontur.Metrika.Api.Producer;
using Kontur.Metrika.Api.Producer.Builder;
using Kontur.Metrika.Api.Producer.Pipe;
using Kontur.Metrika.ApiClient.Results;
using Newtonsoft.Json.Linq;
using Vostok.Clusterclient.Core.Model;
using Vostok.Logging.Abstractions;
using Xunit;

namespace Tests.KonturMetrikaApiProducer
{
    public class MetrikaPipeTests
    {
        [Fact]
        public async Task Sync_client_sends_the_events_to_the_topic_at_once()
        {
            // Next(timeout) returns the next recorded request, or null when none arrives in time.
            using var metrika = new MetrikaStandIn();
            var client = MetrikaPipeClient.CreateSyncClientByEndPoint(metrika.Url, TimeSpan.FromSeconds(10), new SilentLog());

            // One event, with category room, action create and one variable.
            var result = await client.SendEventsAsync("talk", "metrics",
                new[] {EventBuilder.New("room", "create").SetVariable("roomName", "blue").Build()});

            Assert.True(result.IsSuccessful);
            var request = metrika.Next(TimeSpan.FromSeconds(5));
            Assert.Equal("POST /v1/sources/talk/topics/metrics/events application/json",
                $"{request.Method} {request.Path} {request.ContentType}");
            // The body is a JSON array of events, and Single shows that the sync client sent
            // exactly one.
            var sent = (JObject)JArray.Parse(request.Body).Single();
            Assert.Equal("room", (string)sent["path"]["category"]);
            Assert.Equal("create", (string)sent["path"]["action"]);
            Assert.Equal("blue", (string)sent["variables"]["roomName"]["value"]);
            // The client writes its own name into every event; the background pipe writes
            // MetrikaPipeAsyncClient instead.
            Assert.Equal("MetrikaPipeSyncClient", (string)sent["clientInfo"]["clientName"]);
            // The client stamps this at send time, so only its presence is checked, because the
            // value changes from run to run.
            Assert.NotNull(sent["time"]["sendFromClientTime"]);
        }

        [Fact]
        public void Topic_pipe_sends_pushed_events_in_the_background()
        {
            using var metrika = new MetrikaStandIn();
            var client = StartPipe(metrika);

            // Push only queues the event, and the request is made later by the pipe's background
            // send.
            client.Topic("talk", "metrics").Push(EventBuilder.New("poll", "addVote").Build());

            // Gives the 50 ms send period up to 10 seconds to empty the queue.
            var request = metrika.Next(TimeSpan.FromSeconds(10));
            ((IDisposable)client).Dispose();
            Assert.Equal("/v1/sources/talk/topics/metrics/events", request.Path);
            var sent = (JObject)JArray.Parse(request.Body).Single();
            Assert.Equal("addVote", (string)sent["path"]["action"]);
            Assert.Equal("MetrikaPipeAsyncClient", (string)sent["clientInfo"]["clientName"]);
        }

        [Fact]
        public void Batches_still_queued_are_sent_when_the_pipe_is_disposed()
        {
            // Each answer is held back 500 ms, so the first request is still open while the next
            // pushes happen.
            using var metrika = new MetrikaStandIn { AnswerDelay = TimeSpan.FromMilliseconds(500) };
            var client = StartPipe(metrika);
            var topic = client.Topic("talk", "metrics");

            topic.Push(EventBuilder.New("poll", "first").Build());
            // Takes the first batch off the recording, so the collection below starts after it.
            Assert.NotNull(metrika.Next(TimeSpan.FromSeconds(10)));
            // While the first batch waits for its answer, the second is queued behind it; the third
            // is the one the dispose drains.
            topic.Push(EventBuilder.New("poll", "second").Build());
            // 300 ms is longer than the 50 ms period but shorter than the 500 ms answer delay.
            Thread.Sleep(300);
            topic.Push(EventBuilder.New("poll", "third").Build());
            ((IDisposable)client).Dispose();

            var actions = new List<string>();
            // Collects requests until 300 ms pass with none. The actions are flattened, so the
            // result is the same whether second and third went in one request or in two.
            while (metrika.Next(TimeSpan.FromMilliseconds(300)) is { } request)
                actions.AddRange(JArray.Parse(request.Body).Select(e => (string)e["path"]["action"]));
            Assert.Equal(new[] {"second", "third"}, actions);
        }

        [Fact]
        public async Task An_event_without_action_is_refused_before_anything_is_sent()
        {
            using var metrika = new MetrikaStandIn();
            var client = MetrikaPipeClient.CreateSyncClientByEndPoint(metrika.Url, TimeSpan.FromSeconds(10), new SilentLog());

            // The action is blank, so the client's validation fails.
            var result = await client.SendEventsAsync("talk", "metrics", new[] {EventBuilder.New("room", " ").Build()});

            Assert.True(result.IsFailed);
            Assert.Equal(ResponseCode.BadRequest, result.ResponseCode);
            // The failure names events as the invalid argument.
            Assert.Equal("events", Assert.IsType<InvalidArgumentsFailure>(result.Failure).ArgumentName);
            // Nothing reaches the endpoint within 300 ms, so the event was refused before any
            // request was made.
            Assert.Null(metrika.Next(TimeSpan.FromMilliseconds(300)));
        }

        [Fact]
        public async Task Messages_go_as_one_json_object_a_line()
        {
            using var metrika = new MetrikaStandIn();
            var client = Kontur.Metrika.Api.Producer.ApiClient.EventsPipeApiClient.CreateByEndPoint(metrika.Url, TimeSpan.FromSeconds(10), new SilentLog());

            // The anonymous objects are serialized with their property names as written, here
            // Room.
            var result = await client.MessagesChannel.SendMessagesAsync("talk", "metrics", new[] {new {Room = "blue"}, new {Room = "red"}});

            Assert.True(result.IsSuccessful);
            var request = metrika.Next(TimeSpan.FromSeconds(5));
            Assert.Equal("POST /v1/sources/talk/topics/metrics/messages application/x-ndjson",
                $"{request.Method} {request.Path} {request.ContentType}");
            // Each object is on its own line, and the last line also ends with a newline.
            Assert.Equal("{\"Room\":\"blue\"}\n{\"Room\":\"red\"}\n", request.Body);
        }

        // A pipe client on the stand-in whose talk/metrics topic sends what it holds every 50 ms.
        private static IMetrikaPipeClient StartPipe(MetrikaStandIn metrika) =>
            MetrikaPipeClient.StartBuilder(new SilentLog())
                .WithEndpoint(metrika.Url)
                .WithTimeout(TimeSpan.FromSeconds(10))
                .Build()
                .SetTopicSettings("talk", "metrics", new TopicSettings(100, TimeSpan.FromMilliseconds(50)));
    }
}
