/*
 * Holds a room name with an optional session hall and converts it to and from the text
 * "room@hall", the same '@' join that ConferenceUtils uses for session-hall chat ids.
 */
using System;

namespace TelnoVik.Talk.Rooms.Utils;

public struct ConferenceRoom
{
    public          string   RoomName      { get; init; }
    public          string?  SessionHall   { get; init; }
    public          bool     IsSessionHall => !string.IsNullOrEmpty(SessionHall);
    private const   char     Separator     = '@';

    public ConferenceRoom(string roomName, string? sessionHall = null)
    {
        RoomName    = roomName;
        SessionHall = sessionHall;

    }

    public static ConferenceRoom Parse(string conferenceRoom)
    {
        var separatorIndex = conferenceRoom.LastIndexOf(Separator);
        // Splits at the last '@', so "a@b@c" gives room "a@b" and hall "c"; an '@' at index 0 is
        // not a split, so "@x" stays a room name.
        if (separatorIndex > 0)
            return new ConferenceRoom
                   {
                           RoomName = conferenceRoom.Substring(0, separatorIndex),
                           SessionHall =
                                   conferenceRoom.Substring(separatorIndex + 1)
                   };
        return new ConferenceRoom
               {
                       RoomName = conferenceRoom
               };
    }

    public override string ToString()
    {
        // A trailing '@' parses to an empty hall, which prints back as the bare room name, so
        // "room@" does not round-trip.
        if (string.IsNullOrEmpty(SessionHall))
            return RoomName;

        return $"{RoomName}{Separator}{SessionHall}";
    }
}
