/*
 * Implements the pipe client interface with no effect: SetContext and SetTopicSettings return the
 * same instance and ignore their arguments, and each Topic call returns a new FakeTopicPipe whose
 * callback is empty.
 */
using System;
using Kontur.Metrika.Api.Producer.Models;
using Kontur.Metrika.Api.Producer.Pipe;
using Kontur.Metrika.Api.Producer.Pipe.EventSending;

namespace Kontur.Metrika.Api.Producer
{
    public class FakeMetrikaPipeClient : IMetrikaPipeClient, IDisposable
    {
        public void Dispose()
        {
        }

        public IMetrikaPipeClient SetContext(EventContext context)
        {
            return this;
        }

        public IMetrikaPipeClient SetTopicSettings(string source, string topicKey, TopicSettings settings)
        {
            return this;
        }

        public ITopicPipe Topic(string source, string topicKey)
        {
            return new FakeTopicPipe(() => { });
        }
    }
}
