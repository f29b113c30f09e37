/*
 * Scans free text for http or https URLs that look like room links and wraps them as RoomLink
 * values. FindRoomLinks yields results lazily in text order, and the lookup helpers take the first
 * link whose host is on a fixed list of standard hosts or on a caller's list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace TelnoVik.Talk.Rooms.Utils;

public class RoomLink
{
    public string Url { get; }
    public string Domain { get; }
    public string RoomName { get; }

    internal RoomLink(string url, string domain, string roomName)
    {
        Url = url;
        // The host is stored in lower case, so host comparisons later in this file only match
        // lowercase values.
        Domain = domain.ToLowerInvariant();
        RoomName = roomName;
    }

    public bool IsStandardKTalkLink() =>
        Domain.EndsWith(".videorooms.example") ||
        Domain == "portal.meetinghub.example" ||
        Domain.EndsWith(".internal-net.example") ||
        Domain.EndsWith(".global-rooms.example");
}

public static class RoomLinkUtils
{
    /// <summary>
    /// The host part may include a port, as in "host:8080", and the optional query is kept in the
    /// match text, so Url contains it while RoomName does not.
    /// </summary>
    private static readonly Regex RoomUrlRegex = new Regex(@"https?:\/\/(?<domain>[a-zA-Z0-9:.\-]+)\/(?<path>[\/a-zA-Z0-9:\-_]+)(?<query>\?[a-zA-Z0-9:\-_,%&=+\.]+)?", RegexOptions.Compiled);

    public static IEnumerable<RoomLink> FindRoomLinks(params string[] texts)
    {
        // Null texts are skipped rather than scanned.
        foreach (var text in texts.Where(x => x != null))
        {
            var matches = RoomUrlRegex.Matches(text);
            foreach (Match match in matches)
            {
                if (match.Groups["domain"].Success && match.Groups["path"].Success)
                {
                    if (!match.Groups["path"].Value.Contains('/') ||
                        match.Groups["path"].Value.StartsWith("stream/") ||
                        match.Groups["path"].Value.StartsWith("app/stream/"))
                        yield return new RoomLink(match.Value, match.Groups["domain"].Value, match.Groups["path"].Value);
                }
            }
        }
    }

    public static RoomLink? FindStandardKTalkLink(this IEnumerable<RoomLink> roomLinks)
    {
        // Because the links are produced lazily, scanning stops at the first standard link.
        return roomLinks.FirstOrDefault(l => l.IsStandardKTalkLink());
    }
    
    public static RoomLink? FindStandardKTalkLink(params string[] texts)
    {
        return FindStandardKTalkLink(FindRoomLinks(texts));
    }
    
    public static RoomLink? FindLinkForDomains(string[] domains, params string[] texts)
    {
        foreach (var roomLink in FindRoomLinks(texts))
        {
            // The match is exact and case-sensitive against the lowercased host, so domain entries
            // must be lowercase and include any port to match.
            if (domains.Contains(roomLink.Domain))
                return roomLink;
        }

        return null;
    }
}
