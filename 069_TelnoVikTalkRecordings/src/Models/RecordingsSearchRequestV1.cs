/*
 * Search request variant that adds an offset, Skip, to the shared filters.
 */
namespace TelnoVik.Talk.Recordings.Models;

public record RecordingsSearchRequestV1 : RecordingsSearchRequestBase
{
    public int Skip { get; init; }
}
