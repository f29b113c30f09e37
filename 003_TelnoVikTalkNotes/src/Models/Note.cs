/*
 * Defines a stored note: its text, links to other items and the ids of users given access. The
 * constructor builds a new note ready to save.
 */
using Backyard.Data;

using TelnoVik.Talk.Resources;

namespace TelnoVik.Talk.Notes.Models;

public record Note : Resource, IHasPrimaryKey<string>
{
    public Note(string domainId, ResourceUserRef author, string title, string text, NoteLink[] noteLinks, string[]? userIds = null)
    {
        // One timestamp fills both the created and modified dates, so a new note starts with equal
        // values. A null userIds becomes an empty array, so UserIds is never null after
        // construction.
        var modifiedData = DateTime.UtcNow;
        Key = IdGenerator.Generate(20);
        DomainId = domainId;
        Title = title;
        Text = text;
        CreatedBy = author;
        CreatedDate = modifiedData;
        ModifiedBy = author;
        ModifiedDate = modifiedData;
        IsRemoved = false;
        ParticipantsAccessEnabled = false;
        Links = noteLinks;
        UserIds = userIds ?? Array.Empty<string>();
        IsLinksUpdated = true;
    }

    public string Id { get; init; } = null!;
    public string Text { get; init; } = null!;
    public NoteLink[] Links { get; init; } = null!;
    public bool ParticipantsAccessEnabled { get; init; }
    public bool IsLinksUpdated { get; init; }

    [Obsolete("Оставлено для обратной совместимости отправки запланированных писем")]
    public NoteNotification? Notification { get; init; }
}
