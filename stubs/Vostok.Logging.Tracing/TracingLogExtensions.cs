// Stand-in for Vostok.Logging.Tracing (not served by any registry): a log wrapper that adds the tracer's current
// trace and span ids to each event it writes.
using System;
using Vostok.Logging.Abstractions;
using Vostok.Tracing.Abstractions;

namespace Vostok.Logging.Tracing
{
    public static class TracingLogExtensions
    {
        public const string TraceIdProperty = "traceId";
        public const string SpanIdProperty = "spanId";

        public static ILog WithTracingProperties(this ILog log, ITracer tracer)
        {
            if (log == null)
                throw new ArgumentNullException(nameof(log));
            if (tracer == null)
                throw new ArgumentNullException(nameof(tracer));
            return new TracingLog(log, tracer);
        }

        private sealed class TracingLog : ILog
        {
            private readonly ILog baseLog;
            private readonly ITracer tracer;

            public TracingLog(ILog baseLog, ITracer tracer)
            {
                this.baseLog = baseLog;
                this.tracer = tracer;
            }

            public void Log(LogEvent @event)
            {
                var context = tracer.CurrentContext;
                if (@event != null && context != null)
                    @event = @event.WithProperty(TraceIdProperty, context.TraceId).WithProperty(SpanIdProperty, context.SpanId);
                baseLog.Log(@event);
            }

            public bool IsEnabledFor(LogLevel level) => baseLog.IsEnabledFor(level);

            public ILog ForContext(string context) => new TracingLog(baseLog.ForContext(context), tracer);
        }
    }
}
