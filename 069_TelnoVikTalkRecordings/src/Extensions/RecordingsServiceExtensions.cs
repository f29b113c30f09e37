/*
 * Filters a recordings query down to rows whose StreamKey and StreamDomain are both null or empty,
 * which removes stream recordings.
 */
using System.Linq;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Extensions;

public static class RecordingsServiceExtensions
{
    public static IQueryable<ConferenceRecording> ExcludeStreamRecordings(this IQueryable<ConferenceRecording> query)
    {
        return query.Where(r => string.IsNullOrEmpty(r.StreamKey) && string.IsNullOrEmpty(r.StreamDomain));
    }
}
