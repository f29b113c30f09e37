/*
 * Prefix strings that group metrics by subsystem. The kiosk prefixes nest by dots, so
 * Talk.Kiosk.Gadget sits under Talk.Kiosk.
 */
namespace TelnoVik.Talk.TelemetryMetrics.Constants;

public static class TelemetryMetricsPrefixes
{
    public const string Broadcasting = "Broadcasting";
    public const string Recordings = "Recordings";
    public const string MediaServers = "MediaServers";
    public const string TalkKiosk = "Talk.Kiosk";
    public const string TalkKioskGadget = "Talk.Kiosk.Gadget";
    public const string Transcriptions = "Transcriptions";
}
