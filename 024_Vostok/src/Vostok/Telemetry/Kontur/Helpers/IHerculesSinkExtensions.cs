/*
 * Registers an API key provider for one Hercules sink stream. Nothing is registered when the
 * stream name or provider is null, or when the provider currently yields null.
 */
using Vostok.Hercules.Client.Abstractions;
using Vostok.Hercules.Client.Abstractions.Models;
using Vostok.Logging.Abstractions;

namespace Vostok.Telemetry.Kontur.Helpers;

internal static class IHerculesSinkExtensions
{
    public static void ConfigureApiKey(this IHerculesSink sink, string stream, Func<string> apiKeyProvider, ILog log)
    {
        if (stream is null || apiKeyProvider is null)
            return;

        // The provider is called once here only as a probe; the sink is given the function itself,
        // not this value.
        if (apiKeyProvider() is null)
            return;

        sink.ConfigureStream(
            stream,
            new StreamSettings {ApiKeyProvider = apiKeyProvider});
        log.Info("Configured HerculesSink stream '{StreamName}'.", stream);
    }
}
