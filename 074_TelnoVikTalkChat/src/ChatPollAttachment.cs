/*
 * Describes a poll carried as a chat attachment, along with its answer options. Each option has
 * its own order, vote count, correct-answer flag and whether the user chose it.
 */
using System;

namespace TelnoVik.Talk.Chat
{
    public class ChatPollAttachment
    {
        /// <summary>
        /// ID опроса.
        /// </summary>
        public string Id { get; init; } = null!;

        /// <summary>
        /// Non-nullable but null until an initializer sets it.
        /// </summary>
        public string Title { get; init; } = null!;

        public bool IsAnonymous { get; init; }

        public bool IsMultiSelection { get; init; }

        /// <summary>
        /// The only property here that can change after construction.
        /// </summary>
        public bool IsRevoteDisabled { get; set; }

        /// <summary>
        /// Stays DateTime.MinValue when no creation time is given.
        /// </summary>
        public DateTime Created { get; init; } = DateTime.MinValue;

        public int VotesCount { get; init; }

        public ChatPollAttachmentOption[] Options { get; init; } = null!;

        public bool IsCompleted { get; init; }

        public bool IsPublished { get; init; }

        public DateTime? PublishDate { get; init; }
    }

    public class ChatPollAttachmentOption
    {
        public string Id { get; init; } = null!;
        public string Text { get; init; } = null!;
        public int Order { get; init; }
        public bool IsCorrectAnswer { get; init; }
        public int VotesCount { get; init; }
        public bool IsChosenByUser { get; init; }
    }
}
