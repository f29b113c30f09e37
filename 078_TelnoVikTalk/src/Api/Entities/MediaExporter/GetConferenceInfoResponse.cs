/*
 * Pairs conference info with exporter names; both must be set when the object is created.
 */
namespace TelnoVik.Talk.Api.Entities.MediaExporter;

public class GetConferenceInfoResponse
{
    public required ConferenceInfo ConferenceInfo { get; set; }
    public required string[] Exporters { get; set; }
}
