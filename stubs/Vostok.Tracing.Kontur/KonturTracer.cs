// Stand-in for Vostok.Tracing.Kontur (not served by any registry): the tracer set up for Kontur services; a span
// that its sender fails to take is reported to the log instead of breaking the traced call.
using System;
using Vostok.Logging.Abstractions;
using Vostok.Tracing.Abstractions;

namespace Vostok.Tracing.Kontur
{
    public class KonturTracer : Tracer
    {
        private readonly ILog log;

        public KonturTracer(TracerSettings settings, ILog log)
            : base(settings)
        {
            this.log = log ?? new SilentLog();
        }

        protected override void Send(ISpan span)
        {
            try
            {
                base.Send(span);
            }
            catch (Exception error)
            {
                log.Warn(error, "Failed to send span {SpanId} of trace {TraceId}.", span.SpanId, span.TraceId);
            }
        }
    }
}
