// Stand-in for Vostok.Telemetry.Kontur's tracer provider (not served by any registry): the process-wide Kontur
// tracer. Unless configured it is a KonturTracer whose finished spans are dropped (no Hercules here).
using System;
using Vostok.Logging.Abstractions;
using Vostok.Tracing;
using Vostok.Tracing.Abstractions;
using Vostok.Tracing.Kontur;

namespace Vostok.Telemetry.Kontur
{
    public static class KonturTracerProvider
    {
        private static readonly object Sync = new object();
        private static ITracer instance;

        public static ITracer Get()
        {
            lock (Sync)
                return instance ?? (instance = new KonturTracer(new TracerSettings(new DevNullSpanSender()), LogProvider.Get()));
        }

        public static void Configure(ITracer tracer)
        {
            lock (Sync)
                instance = tracer ?? throw new ArgumentNullException(nameof(tracer));
        }
    }
}
