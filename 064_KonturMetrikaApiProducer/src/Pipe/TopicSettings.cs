/*
 * Per-topic buffer capacity and send period; the default holds up to 10000 events and drains them
 * every minute.
 */
namespace Kontur.Metrika.Api.Producer.Pipe;

public class TopicSettings
{
    public TopicSettings(int bufferCapacity, TimeSpan sendPeriod)
    {
        BufferCapacity = bufferCapacity;
        SendPeriod = sendPeriod;
    }

    public static readonly TopicSettings Default = new TopicSettings(10000, TimeSpan.FromMinutes(1));

    public int BufferCapacity { get; }

    public TimeSpan SendPeriod { get; }
}
