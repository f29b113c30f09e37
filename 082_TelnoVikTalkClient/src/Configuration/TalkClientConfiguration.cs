/*
 * Holds the talk service URL and an optional internal API key.
 */
namespace TelnoVik.Talk.Client.Configuration
{
    public class TalkClientConfiguration
    {
        /// <summary>
        /// Defaults to empty, not null, when configuration leaves it unset.
        /// </summary>
        public string TalkUrl { get; set; } = string.Empty;

        public string? TalkInternalApiKey { get; set; }
    }
}
