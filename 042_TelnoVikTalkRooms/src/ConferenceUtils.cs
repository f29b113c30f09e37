/*
 * Builds and checks signed conference ids of the form roomName[.suffix]_hash. The hash is the
 * lowercase hex SHA-256 of the same room-and-suffix text followed by '_' and the domain's
 * ConferenceSecretKey, so the key never appears in the id. VerifyConferenceId reverses the format:
 * GetRoomNameInfo splits an id into room name and suffix, the id is computed again for the domain,
 * and the two are compared ignoring case. Chat ids for session halls are not hashed and simply
 * join room and hall with '@'.
 */
using System;
using System.Security.Cryptography;
using System.Text;

using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Rooms.Entities;

namespace TelnoVik.Talk.Rooms;

public static class ConferenceUtils
{
    public const  string StageSuffix        = "stage";

    public static string ComputeStageConferenceId(UserDomain domain, string roomName)
    {
        var sessionHall = StageSuffix;
        return InternalComputeConferenceId(domain, roomName, sessionHall);
    }

    public static string ComputeConferenceId(UserDomain domain, string roomName, string? sessionHallSuffix = null)
    {
        var sessionHall = sessionHallSuffix;
        return InternalComputeConferenceId(domain, roomName, sessionHall);
    }

    private static string InternalComputeConferenceId(UserDomain domain, string roomName, string? suffix = null)
    {
        var sb = new StringBuilder(roomName, roomName.Length + DividerLength + HashLength);
        if (!string.IsNullOrEmpty(suffix))
            sb.Append($"{ConferenceDivider}{suffix}");

        sb.Append($"{Divider}{domain.ConferenceSecretKey}");
        using var sha256 = SHA256.Create();
        // For room "team" with suffix "stage" the result is "team.stage_" followed by 64 hex
        // digits, and the hashed input is "team.stage_" plus the secret key.
        return $"{roomName}{(string.IsNullOrEmpty(suffix) ? null : "." + suffix)}{Divider}{GetHash(sha256, sb.ToString()).ToLower()}";
    }

    public static string ComputeChatIdForSessionHall(string roomName, string sessionHall)
    {
        return $"{roomName}{ChatIdDivider}{sessionHall}";
    }

    public static bool VerifyConferenceId(string conferenceId, UserDomain domain)
    {
        var roomNameInfo = GetRoomNameInfo(conferenceId);
        // A null result means the id failed the length or divider check, and an empty room name (a
        // bare "_" plus 64 characters) is also rejected.
        if (string.IsNullOrEmpty(roomNameInfo?.RoomName))
            return false;

        var sessionHall  = roomNameInfo.Suffix;
        var confid       = ComputeConferenceId(domain, roomNameInfo.RoomName, sessionHall);
        return StringComparer.OrdinalIgnoreCase.Compare(confid, conferenceId) == 0;
    }
    public static RoomNameInfo? GetRoomNameInfo(string conferenceId)
    {
        if (!IsValidConferenceId(conferenceId))
            return null;
        // Cuts off the last 65 characters, the divider and the hash, leaving the room name with
        // any suffix.
        var roomName = conferenceId.Substring(0, conferenceId.Length - HashLength - DividerLength);
        var lastDotIndex = roomName.LastIndexOf(ConferenceDivider);
        // The split is at the last dot, so an unsuffixed room "a.b" parses as room "a" with suffix
        // "b", but recomputing gives the same "a.b" text, so verification still matches; a dot at
        // index 0 is not treated as a split.
        if (lastDotIndex > 0)
            return new RoomNameInfo
                   {
                           RoomName = roomName.Substring(0, lastDotIndex),
                           Suffix   = roomName.Substring(lastDotIndex + 1)
                   };
        return new RoomNameInfo
               {
                       RoomName = roomName
               };
    }

    private static bool IsValidConferenceId(string conferenceId)
    {
        // Anything shorter than the divider plus 64 characters cannot hold a hash; the hash
        // characters themselves are not checked to be hex.
        if (conferenceId.Length < HashLength + 1)
            return false;
        return conferenceId[conferenceId.Length - HashLength - DividerLength] == Divider;
    }

    private static string GetHash(HashAlgorithm hashAlgorithm, string input)
    {
        var data = hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(input));
        var sb   = new StringBuilder();
        // Each of the 32 SHA-256 bytes becomes two lowercase hex digits, giving the 64 characters
        // HashLength expects.
        foreach (byte t in data)
            sb.Append(t.ToString("x2"));
        return sb.ToString();
    }

    private const char Divider             = '_';
    private const char ConferenceDivider   = '.';
    private const char ChatIdDivider       = '@';
    private const byte DividerLength       = 1;
    /// <summary>
    /// Must equal the hex length of a SHA-256 digest, because parsing counts back this many
    /// characters from the end.
    /// </summary>
    private const byte HashLength          = 64;
}
