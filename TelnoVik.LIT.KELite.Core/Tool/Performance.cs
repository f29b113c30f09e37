// TelnoVik.LIT.KELite.Core.Tool: timing the program's steps.
using TelnoVik.LIT.KELite.Core.Common.Diagnostics.Metrics;

namespace TelnoVik.LIT.KELite.Core.Tool
{
    public static class Performance
    {
        /// <summary>The step of that name, to time with Measure().</summary>
        public static PerformanceLogger Logger(string name) => new PerformanceLogger(name);
    }
}
