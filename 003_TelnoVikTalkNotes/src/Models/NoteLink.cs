/*
 * Describes one link from a note to another item, identified by target type, id and key, with an
 * optional title.
 */
using TelnoVik.Talk.Notes.Enums;

namespace TelnoVik.Talk.Notes.Models;

public class NoteLink
{
    public NoteLink(NoteLinkTargetType type, string targetId, string targetKey, string? title = null, DateTime? createdDate = null)
    {
        Type = type;
        TargetId = targetId;
        TargetKey = targetKey;
        Title = title;
        // When no createdDate is passed, the link is stamped with the current UTC time at
        // construction.
        CreatedDate = createdDate ?? DateTime.UtcNow;
    }

    public NoteLinkTargetType Type { get; init; }
    public string TargetId { get; init; } = null!;
    public string TargetKey { get; init; } = null!;
    public DateTime? CreatedDate { get; init; }
    public string? Title { get; init; }
}
