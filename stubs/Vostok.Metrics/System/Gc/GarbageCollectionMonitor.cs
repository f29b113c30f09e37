// Stand-in for Vostok.Metrics.System.Gc (not served by any registry): reports every garbage collection of this
// process (kind, reason, generation, duration) to its subscribers, read from the runtime's own GC events.
using System.Diagnostics.Tracing;

namespace Vostok.Metrics.System.Gc;

public enum GarbageCollectionType
{
    Blocking = 0,
    Background = 1,
    ForegroundDuringBackground = 2
}

public enum GarbageCollectionReason
{
    SmallObjectHeapAllocation = 0,
    Induced = 1,
    LowMemory = 2,
    Empty = 3,
    LargeObjectHeapAllocation = 4,
    OutOfSpaceSmallObjectHeap = 5,
    OutOfSpaceLargeObjectHeap = 6,
    InducedNotForced = 7,
    Internal = 8,
    InducedLowMemory = 9,
    InducedCompacting = 10,
    LowMemoryHost = 11,
    PlatformMemoryFullGc = 12,
    LowMemoryHostBlocking = 13
}

public class GarbageCollectionInfo
{
    public DateTimeOffset StartTime { get; init; }
    public TimeSpan Duration { get; init; }
    public long Number { get; init; }
    public int Generation { get; init; }
    public GarbageCollectionType Type { get; init; }
    public GarbageCollectionReason Reason { get; init; }
}

public class GarbageCollectionMonitor : IObservable<GarbageCollectionInfo>, IDisposable
{
    private readonly object sync = new();
    private readonly List<IObserver<GarbageCollectionInfo>> observers = new();
    private GcEventListener listener;

    public IDisposable Subscribe(IObserver<GarbageCollectionInfo> observer)
    {
        ArgumentNullException.ThrowIfNull(observer);
        lock (sync)
        {
            observers.Add(observer);
            // The runtime's events are listened to only while somebody is subscribed.
            listener ??= new GcEventListener(Publish);
        }
        return new Subscription(this, observer);
    }

    public void Dispose()
    {
        IObserver<GarbageCollectionInfo>[] current;
        lock (sync)
        {
            current = observers.ToArray();
            observers.Clear();
            listener?.Dispose();
            listener = null;
        }
        foreach (var observer in current)
            observer.OnCompleted();
    }

    private void Unsubscribe(IObserver<GarbageCollectionInfo> observer)
    {
        lock (sync)
        {
            observers.Remove(observer);
            if (observers.Count == 0)
            {
                listener?.Dispose();
                listener = null;
            }
        }
    }

    private void Publish(GarbageCollectionInfo info)
    {
        IObserver<GarbageCollectionInfo>[] current;
        lock (sync)
            current = observers.ToArray();
        foreach (var observer in current)
        {
            try
            {
                observer.OnNext(info);
            }
            catch (Exception error)
            {
                observer.OnError(error);
            }
        }
    }

    private sealed class Subscription(GarbageCollectionMonitor monitor, IObserver<GarbageCollectionInfo> observer) : IDisposable
    {
        private int disposed;

        public void Dispose()
        {
            if (Interlocked.Exchange(ref disposed, 1) == 0)
                monitor.Unsubscribe(observer);
        }
    }

    /// <summary>Listens to the runtime's GCStart/GCEnd events and pairs them by collection number.</summary>
    private sealed class GcEventListener : EventListener
    {
        private const string RuntimeSource = "Microsoft-Windows-DotNETRuntime";
        private const EventKeywords GcKeyword = (EventKeywords)0x1;

        private readonly Action<GarbageCollectionInfo> publish;
        private readonly Dictionary<long, (DateTime start, int generation, int type, int reason)> started = new();

        public GcEventListener(Action<GarbageCollectionInfo> publish)
        {
            this.publish = publish;
            foreach (var source in EventSource.GetSources())
                if (source.Name == RuntimeSource)
                    EnableEvents(source, EventLevel.Informational, GcKeyword);
        }

        protected override void OnEventSourceCreated(EventSource eventSource)
        {
            // Called from the base constructor too, before publish is set; the constructor enables it then.
            if (eventSource.Name == RuntimeSource && publish != null)
                EnableEvents(eventSource, EventLevel.Informational, GcKeyword);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            if (e.EventName == null || e.Payload == null)
                return;
            if (e.EventName.StartsWith("GCStart", StringComparison.Ordinal))
            {
                var number = Convert.ToInt64(Read(e, "Count"));
                lock (started)
                    started[number] = (e.TimeStamp, Convert.ToInt32(Read(e, "Depth")), Convert.ToInt32(Read(e, "Type")), Convert.ToInt32(Read(e, "Reason")));
            }
            else if (e.EventName.StartsWith("GCEnd", StringComparison.Ordinal))
            {
                var number = Convert.ToInt64(Read(e, "Count"));
                (DateTime start, int generation, int type, int reason) begin;
                lock (started)
                {
                    if (!started.Remove(number, out begin))
                        return;
                }
                publish?.Invoke(new GarbageCollectionInfo
                {
                    StartTime = new DateTimeOffset(begin.start.ToUniversalTime()),
                    Duration = e.TimeStamp - begin.start,
                    Number = number,
                    Generation = begin.generation,
                    Type = (GarbageCollectionType)begin.type,
                    Reason = (GarbageCollectionReason)begin.reason
                });
            }
        }

        private static object Read(EventWrittenEventArgs e, string name)
        {
            var index = e.PayloadNames?.IndexOf(name) ?? -1;
            return index >= 0 ? e.Payload[index] : 0;
        }
    }
}
