// Stand-in for Vostok.Tracing (not served by any registry): a tracer that opens spans as children of the current
// async flow's span, keeps the current trace context per async flow and hands finished spans to its sender.
using System;
using System.Collections.Generic;
using System.Threading;
using Vostok.Tracing.Abstractions;

namespace Vostok.Tracing
{
    public class TracerSettings
    {
        public TracerSettings(ISpanSender sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public ISpanSender Sender { get; }
    }

    public class Tracer : ITracer
    {
        private readonly TracerSettings settings;
        // The trace context is ambient: every tracer of the process sees the same context of the current async flow.
        private static readonly AsyncLocal<TraceContext> current = new AsyncLocal<TraceContext>();

        public Tracer(TracerSettings settings)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public TraceContext CurrentContext
        {
            get => current.Value;
            set => current.Value = value;
        }

        public ISpanBuilder BeginSpan() => new SpanBuilder(this, CurrentContext);

        /// <summary>Called with each finished span; the default hands it to the settings' sender.</summary>
        protected virtual void Send(ISpan span) => settings.Sender.Send(span);

        private sealed class Span : ISpan
        {
            public Guid TraceId { get; set; }
            public Guid SpanId { get; set; }
            public Guid? ParentSpanId { get; set; }
            public DateTimeOffset BeginTimestamp { get; set; }
            public DateTimeOffset? EndTimestamp { get; set; }
            public Dictionary<string, object> AnnotationsStore { get; } = new Dictionary<string, object>();
            public IReadOnlyDictionary<string, object> Annotations => AnnotationsStore;
        }

        private sealed class SpanBuilder : ISpanBuilder
        {
            private readonly Tracer tracer;
            private readonly TraceContext parent;
            private readonly Span span;
            private int disposed;

            public SpanBuilder(Tracer tracer, TraceContext parent)
            {
                this.tracer = tracer;
                this.parent = parent;
                span = new Span
                {
                    TraceId = parent?.TraceId ?? Guid.NewGuid(),
                    SpanId = Guid.NewGuid(),
                    ParentSpanId = parent?.SpanId,
                    BeginTimestamp = DateTimeOffset.UtcNow
                };
                tracer.CurrentContext = new TraceContext(span.TraceId, span.SpanId);
            }

            public ISpan CurrentSpan => span;

            public void SetAnnotation(string key, object value, bool allowOverwrite = true)
            {
                if (allowOverwrite || !span.AnnotationsStore.ContainsKey(key))
                    span.AnnotationsStore[key] = value;
            }

            public void Dispose()
            {
                if (Interlocked.Exchange(ref disposed, 1) != 0)
                    return;
                span.EndTimestamp = DateTimeOffset.UtcNow;
                tracer.CurrentContext = parent;
                tracer.Send(span);
            }
        }
    }
}
