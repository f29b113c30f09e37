/*
 * Holds one process-wide API key function that can be set only once; GetApiKey returns null until
 * it is configured.
 */
using JetBrains.Annotations;

namespace Vostok.Telemetry.Kontur.Configuration;

internal static class HerculesTelemetryApiKeyProvider
{
    private static Func<string> provider;
    private static readonly object LockObj = new();

    [CanBeNull]
    public static string GetApiKey() => provider?.Invoke();

    internal static bool TryConfigure(Func<string> newProvider)
    {
        // The unlocked check lets repeat calls return quickly; the second check inside the lock
        // settles races so that exactly one caller succeeds.
        if (provider != null)
            return false;

        lock (LockObj)
        {
            if (provider != null)
                return false;

            provider = newProvider;

            return true;
        }
    }
}
