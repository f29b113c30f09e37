/*
 * Holds one named ActivitySource and can start activities that have no parent, and disposes the
 * source with the instance.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TelnoVik.Talk.TelemetryMetrics;

public class TelemetryInstrumentation : IDisposable
{
    public TelemetryInstrumentation(string sourceName)
    {
        ActivitySource = new ActivitySource(sourceName);
    }

    public ActivitySource ActivitySource { get; }

    public Activity? StartRootActivity([CallerMemberName] string name = "", ActivityKind kind = ActivityKind.Internal)
    {
        // Clearing Activity.Current makes the new activity a root; if no listener samples it,
        // StartActivity returns null and Current stays null.
        Activity.Current = null;
        return ActivitySource.StartActivity(name, kind);
    }

    public void Dispose()
    {
        ActivitySource.Dispose();
    }
}
