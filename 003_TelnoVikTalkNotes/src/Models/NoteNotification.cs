/*
 * Stored notification record for a note, keyed by a string Id, with init-only fields.
 * MarkAsRemoved is a soft delete: it sets IsRemoved and stamps RemovedDate with the current UTC
 * time, and only it can change those two after construction.
 */
using System;

using Backyard.Data;

using TelnoVik.Talk.Notes.Enums;

namespace TelnoVik.Talk.Notes.Models
{
    public record NoteNotification : IHasPrimaryKey<string>
    {
        public string Id { get; init; }
        public string NoteId { get; init; }
        public string DomainId { get; init; }
        public string TargetKey { get; init; }
        public NoteLinkTargetType TargetType { get; init; }
        public NoteNotifyState State { get; init; }
        public DateTime? ActionDate { get; init; }
        public int TimezoneOffset { get; init; }
        public NoteNotificationError[] Errors { get; init; }
        public bool IsRemoved { get; private set; }
        public DateTime? RemovedDate { get; private set; }

        public void MarkAsRemoved()
        {
            IsRemoved = true;
            RemovedDate = DateTime.UtcNow;
        }
    }

    public record NoteNotificationError(string UserId, string ErrorMessage);
}
