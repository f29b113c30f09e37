/*
 * Turns participants into a map that gives the viewer role to each distinct non-anonymous user id.
 */
using System.Collections.Generic;
using System.Linq;
using TelnoVik.Talk.Recordings.Domain;

namespace TelnoVik.Talk.Recordings.Extensions;

internal static class ConferenceRecordingParticipantExtensions
{
    internal static Dictionary<string, string> ToResourceUserViewerRoles(this IEnumerable<ConferenceRecordingParticipant> p)
    {
        // Distinct runs before ToDictionary so that a repeated user id does not throw a
        // duplicate-key error.
        return p.Where(x => !x.IsAnonymous)
                .Select(x => x.UserId)
                .Distinct()
                .ToDictionary(x => x, _ => "viewer");
    }
}
