/*
 * Search request variant that pages with an optional token string rather than an offset.
 */
namespace TelnoVik.Talk.Recordings.Models;

public record RecordingsSearchRequestV2 : RecordingsSearchRequestBase
{
    public string? PageTokenString { get; init; }
}
