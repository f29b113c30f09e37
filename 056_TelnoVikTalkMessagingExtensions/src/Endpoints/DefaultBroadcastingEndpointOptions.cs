/*
 * Settable defaults for three exchange segment sizes in bytes, rising from rare to regular to
 * frequency, plus a stream retention duration string.
 */
namespace TelnoVik.Talk.Messaging.Extensions.Endpoints;

public class DefaultBroadcastingEndpointOptions
{
    public int RareExchangeSegmentSizeInBytes { get; set; } = 124 * 1024; // 124 KiB

    public int RegularExchangeSegmentSizeInBytes { get; set; } = 20 * 1024 * 1024; // 20 MiB

    public int FrequencyExchangeSegmentSizeInBytes { get; set; } = 200 * 1024 * 1024; // 200 MiB

    public string GeneralStreamRetention { get; set; } = "2h";
}
