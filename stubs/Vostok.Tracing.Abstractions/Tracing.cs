// Stand-in for Vostok.Tracing.Abstractions (not served by any registry): the tracer interface, trace context,
// spans and span senders, the process-wide tracer provider and the no-op tracer/sender.
using System;
using System.Collections.Generic;

namespace Vostok.Tracing.Abstractions
{
    public sealed class TraceContext
    {
        public TraceContext(Guid traceId, Guid spanId)
        {
            TraceId = traceId;
            SpanId = spanId;
        }

        public Guid TraceId { get; }
        public Guid SpanId { get; }

        public override string ToString() => $"{TraceId:N}/{SpanId:N}";
    }

    public interface ISpan
    {
        Guid TraceId { get; }
        Guid SpanId { get; }
        Guid? ParentSpanId { get; }
        DateTimeOffset BeginTimestamp { get; }
        DateTimeOffset? EndTimestamp { get; }
        IReadOnlyDictionary<string, object> Annotations { get; }
    }

    /// <summary>An open span: annotate it, then dispose it to finish and send it.</summary>
    public interface ISpanBuilder : IDisposable
    {
        ISpan CurrentSpan { get; }

        void SetAnnotation(string key, object value, bool allowOverwrite = true);
    }

    public interface ISpanSender
    {
        void Send(ISpan span);
    }

    public interface ITracer
    {
        /// <summary>The context of the innermost open span of the current async flow (null outside any span).</summary>
        TraceContext CurrentContext { get; set; }

        ISpanBuilder BeginSpan();
    }

    public class DevNullSpanSender : ISpanSender
    {
        public void Send(ISpan span)
        {
        }
    }

    /// <summary>A tracer that keeps no context and records nothing.</summary>
    public class DevNullTracer : ITracer
    {
        public TraceContext CurrentContext
        {
            get => null;
            set { }
        }

        public ISpanBuilder BeginSpan() => new NoOpSpanBuilder();

        private sealed class NoOpSpanBuilder : ISpanBuilder
        {
            public ISpan CurrentSpan => null;

            public void SetAnnotation(string key, object value, bool allowOverwrite = true)
            {
            }

            public void Dispose()
            {
            }
        }
    }

    public static class TracerProvider
    {
        private static volatile ITracer instance;

        public static ITracer Get() => instance ?? new DevNullTracer();

        public static void Configure(ITracer tracer, bool canOverwrite = false)
        {
            if (tracer == null)
                throw new ArgumentNullException(nameof(tracer));
            if (!canOverwrite && instance != null)
                throw new InvalidOperationException("TracerProvider is already configured.");
            instance = tracer;
        }
    }
}
