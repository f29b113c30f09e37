/*
 * Represents one chat message, created through two validating Create factories that pass through
 * internal constructors. Both factories require a client id, channel, room and author, plus some
 * content: text, files, or a poll id. The constructor that takes an id chains to the base
 * constructor and can override the creation time. Removal is recorded in place by MarkAsRemoved,
 * and ToReplyInfo copies the fields a reply needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Backyard.Data;

using TelnoVik.Talk.Common.Attributes;
using TelnoVik.Talk.Platform.Users.Domain;

namespace TelnoVik.Talk.Chat.Entities;

public class ChatMessage : IHasPrimaryKey<string>
{
    /// <summary>
    /// Parameterless constructor marked with UsedAsBsonConstructor; property initializers still
    /// run, so Status starts as Unknown and ReactionCounts as an empty dictionary.
    /// </summary>
    [UsedAsBsonConstructor]
    private ChatMessage()
    {
    }

    public string Id { get; private set; }

    public string Text { get; private set; }

    public string ChannelId { get; private set; }

    /// <summary>
    /// Unique ID of ChatMessage, used in ChatClient for updating messages in-place
    /// </summary>
    public string ClientId { get; set; }

    public ChatFileAttachment[] Files { get; private set; }
    public string PollId { get; private set; }

    public string RoomName { get; set; }

    public string DomainId { get; private set; }

    public DateTime Created { get; set; }

    public UserInfo CreatedBy { get; private set; }

    public ChatMessageReplyInfo ReplyOn { get; set; }

    /// <summary>
    /// Id сообщения, в ответ на которое создаётся данное сообщение, или null, если создаётся сообщение в основном потоке
    /// </summary>
    public string ParentId { get; private set; }

    public bool IsTrustedAnswer { get; private set; }

    public ChatMessageStatus Status { get; set; } = ChatMessageStatus.Unknown;

    public int RepliesCount { get; private set; }

    public bool Removed { get; private set; }
    public UserRef RemovedBy { get; private set; }
    public DateTime? RemovedDate { get; set; }

    /// <summary>
    /// Sets the remover and stamps the UTC time; a repeated call overwrites both.
    /// </summary>
    public void MarkAsRemoved(UserRef removedBy)
    {
        Removed = true;
        RemovedBy = removedBy;
        RemovedDate = DateTime.UtcNow;
    }

    public bool HasReply
        => ReplyOn != null;

    public Dictionary<string, int> ReactionCounts { get; set; } = new();

    /// <summary>
    /// Does no validation, which the Create factories do. Id stays null, Created is the current UTC
    /// time and RepliesCount starts at zero.
    /// </summary>
    internal ChatMessage(string domainId, string clientId, string text, string channelId, string roomName, UserInfo createdBy, string parentId = null, bool isTrustedAnswer = false, ChatMessageStatus status = ChatMessageStatus.Unknown, ChatFileAttachment[] files = null, string pollId = null)
    {
        Text = text;
        ChannelId = channelId;
        RoomName = roomName;
        Created = DateTime.UtcNow;
        CreatedBy = createdBy;
        ClientId = clientId;
        DomainId = domainId;
        Files = files;
        PollId = pollId;
        ParentId = parentId;
        IsTrustedAnswer = isTrustedAnswer;
        Status = status;
        RepliesCount = 0;
    }

    /// <summary>
    /// Files is forwarded but pollId is not, so PollId is always null here; roomId lands in
    /// RoomName.
    /// </summary>
    internal ChatMessage(string id, string domainId, string clientId, string text, string channelId, string roomId, UserInfo createdBy, string parentId = null, bool isTrustedAnswer = false, ChatMessageStatus status = ChatMessageStatus.Unknown, DateTime? created = null, ChatFileAttachment[] files = null)
        : this(domainId, clientId, text, channelId, roomId, createdBy, parentId, isTrustedAnswer, status, files)
    {
        Id = id;
        // Without a supplied value, the current UTC time set by the chained constructor is kept.
        if (created.HasValue)
            Created = created.Value;
    }

    public static ChatMessage Create(string domainId, string clientId, string text, string channelId, string roomName, UserInfo createdBy, ChatFileAttachment[] files, string parentId, bool isTrustedAnswer, ChatMessageStatus status)
    {
        // Content needs non-blank text or at least one file: text "  " with an empty array throws,
        // null text with one file passes. DomainId is not checked.
        if ((string.IsNullOrWhiteSpace(text) && (files == null || !files.Any()))
            || string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(channelId)
            || string.IsNullOrWhiteSpace(roomName) || createdBy == null)
            throw new ArgumentException();
        return new ChatMessage(domainId, clientId, text, channelId, roomName, createdBy, parentId, isTrustedAnswer, status, files);
    }

    public static ChatMessage Create(string domainId, string clientId, string text, string channelId, string roomName, UserInfo createdBy, string pollId)
    {
        // Valid with either non-blank text or a poll id; the message is always top-level, not a
        // trusted answer, with Unknown status and no files.
        if ((string.IsNullOrWhiteSpace(text) && string.IsNullOrWhiteSpace(pollId)) ||
            string.IsNullOrWhiteSpace(clientId) ||
            string.IsNullOrWhiteSpace(channelId) ||
            string.IsNullOrWhiteSpace(roomName) ||
            createdBy == null)
            throw new ArgumentException();
        return new ChatMessage(domainId, clientId, text, channelId, roomName, createdBy, null, false, ChatMessageStatus.Unknown, null, pollId);
    }

    /// <summary>
    /// Copies the current values, so later changes to this message, including removal, do not reach
    /// the returned object.
    /// </summary>
    public ChatMessageReplyInfo ToReplyInfo()
    {
        return new ChatMessageReplyInfo(CreatedBy, Text, ClientId, Removed);
    }
}
