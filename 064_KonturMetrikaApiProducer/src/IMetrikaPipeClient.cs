using Kontur.Metrika.Api.Producer.Models;
using Kontur.Metrika.Api.Producer.Pipe;

namespace Kontur.Metrika.Api.Producer
{
    /// <summary>
    /// Batching client: events pushed into a topic pipe are sent in the background.
    /// </summary>
    public interface IMetrikaPipeClient
    {
        IMetrikaPipeClient SetContext(EventContext context);

        IMetrikaPipeClient SetTopicSettings(string topicName, string tenantKey, TopicSettings topicSettings);

        ITopicPipe Topic(string name, string tenantKey);
    }
}
