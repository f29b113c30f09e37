/*
 * Turns a BSON value holding "type" and "targetId" strings into a NoteLink, and returns null when
 * the value is BSON null.
 */
using MongoDB.Bson;

using TelnoVik.Talk.Notes.Enums;
using TelnoVik.Talk.Notes.Models;

namespace TelnoVik.Talk.Notes.Extensions;

public static class NoteLinkExtensions
{
    public static NoteLink? ToNoteLink(this BsonValue value)
    {
        if (value.IsBsonNull)
            return null;
        // A "type" string that Enum.TryParse rejects throws InvalidCastException rather than
        // returning null.
        if (!Enum.TryParse<NoteLinkTargetType>(value["type"].AsString, out var type))
            throw new InvalidCastException();
        return new NoteLink(
            TargetType: type,
            TargetId: value["targetId"].AsString
        );
    }
}
