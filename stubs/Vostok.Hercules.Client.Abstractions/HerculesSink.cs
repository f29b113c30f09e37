// Stand-in for Vostok.Hercules.Client.Abstractions (not served by any registry): the sink that takes telemetry
// streams, and the per-stream settings (the API key used to write to a stream).
using System;

namespace Vostok.Hercules.Client.Abstractions.Models
{
    public class StreamSettings
    {
        /// <summary>Gives the API key to send with the stream's events; asked each time events are sent.</summary>
        public Func<string> ApiKeyProvider { get; set; }
    }
}

namespace Vostok.Hercules.Client.Abstractions
{
    using Vostok.Hercules.Client.Abstractions.Models;

    public interface IHerculesSink
    {
        /// <summary>Sets (or replaces) the settings used for the given stream.</summary>
        void ConfigureStream(string stream, StreamSettings settings);
    }
}
