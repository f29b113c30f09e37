// TelnoVik.LIT.KELite.Core.Common.Diagnostics.Metrics: how long the program's steps take, written to the "Performance" log.
using System;
using System.Diagnostics;
using log4net;

namespace TelnoVik.LIT.KELite.Core.Common.Diagnostics.Metrics
{
    /// <summary>A named step; a step inside it gets a name under it ("Action/Send").</summary>
    public class PerformanceLogger
    {
        private static readonly ILog log = LogManager.GetLogger("Performance");

        public PerformanceLogger(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }

        public PerformanceLogger Logger(string name) => new PerformanceLogger(Name + "/" + name);

        /// <summary>Times the step until the result is disposed, then writes the time.</summary>
        public IDisposable Measure() => new Measurement(Name);

        private sealed class Measurement : IDisposable
        {
            private readonly string name;
            private readonly Stopwatch stopwatch = Stopwatch.StartNew();
            private bool disposed;

            public Measurement(string name)
            {
                this.name = name;
            }

            public void Dispose()
            {
                if (disposed) return;
                disposed = true;
                stopwatch.Stop();
                log.Info($"{name}: {stopwatch.ElapsedMilliseconds} ms");
            }
        }
    }
}
