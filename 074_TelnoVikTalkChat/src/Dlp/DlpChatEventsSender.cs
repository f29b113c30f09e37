/*
 * Turns one chat message into DLP events. It resolves the sender as a DLP user, then routes by
 * channel: the "general" and "questions" channels yield room-wide events, and every other channel
 * is treated as private and needs a resolved recipient, whose record each private event carries.
 * Text and attachments are checked separately, each against its own event type in the message's
 * domain, and an event goes out only when that requirement is satisfied; the same requirement
 * object is handed on to the producer. All events from one call share one timestamp, session id
 * and sender record.
 */
using TelnoVik.Talk.Chat.Entities;
using TelnoVik.Talk.Dlp.Common.Models;
using TelnoVik.Talk.Dlp.Common.Services;
using TelnoVik.Talk.Dlp.EventsProducers;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Rooms.Utils;

namespace TelnoVik.Talk.Chat.Dlp;

public class DlpChatEventsSender : IDlpChatEventsSender
{
    public DlpChatEventsSender(
        IDlpRequirementChecker dlpRequirementChecker,
        IDlpEventsProducer dlpEventsProducer,
        IPrivateChatRecipientsCache privateChatRecipientsCache,
        IDomainsCache domainsCache,
        TimeProvider timeProvider,
        IDlpUsersService dlpUsersService)
    {
        this.dlpRequirementChecker = dlpRequirementChecker;
        this.dlpEventsProducer = dlpEventsProducer;
        this.privateChatRecipientsCache = privateChatRecipientsCache;
        this.domainsCache = domainsCache;
        this.timeProvider = timeProvider;
        this.dlpUsersService = dlpUsersService;
    }

    /// <summary>
    /// The timestamp is taken before any lookup, so text and file events of one message carry the
    /// same time. If the sender cannot be resolved as a DLP user, nothing at all is produced. The
    /// text event is always awaited before the file events.
    /// </summary>
    public async Task SendMessageEvent(ChatMessage message, string sessionId, string? ipAddress)
    {
        var timestamp = timeProvider.GetUtcNow();
        var sender = await dlpUsersService.GetDlpUser(message.CreatedBy);
        if (sender == null)
            return;

        var messageEventInfo = new MessageEventInfo(message, sessionId, sender, ipAddress, timestamp);

        // Only these two channel ids count as room-wide. For example, a message in "questions"
        // takes the room path, while any other channel id goes through the recipient lookup below.
        if (message.ChannelId is "general" or "questions")
        {
            await ProcessGeneralMessage(messageEventInfo);
            await SendFiles(messageEventInfo);
        }
        else
        {
            var recipient = await GetRecipient(message);
            // Without a resolved recipient, neither the private text event nor any private file
            // event is sent.
            if (recipient == null)
                return;
            await ProcessPrivateMessage(messageEventInfo, recipient);
            await SendPrivateFiles(messageEventInfo, recipient);
        }
    }

    private async Task ProcessGeneralMessage(MessageEventInfo info)
    {
        // A null or empty text skips only the text event; the caller still processes attachments
        // afterwards.
        if (!string.IsNullOrEmpty(info.Message.Text))
        {
            var requirement = await dlpRequirementChecker.Check(info.Message.DomainId, DlpEventType.RoomMessageSent);
            if (requirement.Satisfied)
            {
                // The raw room name is split into the room name and session hall fields that the
                // event carries.
                var conferenceRoom = ConferenceRoom.Parse(info.Message.RoomName);
                var dlpEvent = new RoomMessageSentEvent
                {
                    DomainId = info.Message.DomainId,
                    RoomName = conferenceRoom.RoomName,
                    SessionHall = conferenceRoom.SessionHall,
                    Message = info.Message.Text,
                    MessageId = info.Message.ClientId,
                    Sender = info.Sender,
                    EventTime = info.Timestamp,
                    SessionId = info.SessionId,
                    IpAddress = info.SenderIpAddress,
                };
                await dlpEventsProducer.Produce(requirement, dlpEvent);
            }
        }
    }

    private async Task ProcessPrivateMessage(MessageEventInfo info, DlpUser recipient)
    {
        if (!string.IsNullOrEmpty(info.Message.Text))
        {
            // Private text is checked against its own event type, so a domain can require room
            // messages but not private ones, or the reverse.
            var requirement = await dlpRequirementChecker.Check(info.Message.DomainId, DlpEventType.RoomPrivateMessageSent);
            if (requirement.Satisfied)
            {
                var conferenceRoom = ConferenceRoom.Parse(info.Message.RoomName);
                var dlpEvent = new RoomPrivateMessageSentEvent
                {
                    DomainId = info.Message.DomainId,
                    RoomName = conferenceRoom.RoomName,
                    SessionHall = conferenceRoom.SessionHall,
                    Recipient = recipient,
                    Message = info.Message.Text,
                    MessageId = info.Message.ClientId,
                    Sender = info.Sender,
                    EventTime = info.Timestamp,
                    SessionId = info.SessionId,
                    IpAddress = info.SenderIpAddress,
                };
                await dlpEventsProducer.Produce(requirement, dlpEvent);
            }
        }
    }

    private async Task<DlpUser?> GetRecipient(ChatMessage message)
    {
        // Anonymous senders are keyed by their anonymous id and signed-in users by their user id;
        // the cache lookup receives whichever applies.
        var senderId = message.CreatedBy.IsAnonymous ? message.CreatedBy.AnonymousId : message.CreatedBy.UserId;
        return await privateChatRecipientsCache.GetPrivateChatRecipient(message.DomainId, message.RoomName, message.ChannelId, senderId);
    }

    private async Task SendFiles(MessageEventInfo info)
    {
        // A null or empty attachment array returns before any requirement check or domain lookup,
        // so messages without files cost no extra calls.
        if (info.Message.Files is null || info.Message.Files.Length == 0)
            return;
        var requirement = await dlpRequirementChecker.Check(info.Message.DomainId, DlpEventType.RoomFileSent);
        if (!requirement.Satisfied)
            return;
        // The domain address is fetched once per message and reused for every attachment.
        var domainAddress = await domainsCache.GetAddress(info.Message.DomainId);
        foreach (var file in info.Message.Files)
        {
            var dlpFileData = new DlpFileData
            {
                FileId = file.FileId,
                ContentType = file.ContentType,
                Size = file.Size,
                FileName = file.FileName,
                DownloadPath = domainAddress.GetPublicAddress() + "/api/file/" + file.FileId,
            };
            // Events are awaited one at a time in attachment order; if producing one throws, later
            // attachments are not sent.
            await ProduceFileSentEvent(info, dlpFileData, requirement);
        }
    }

    private async Task SendPrivateFiles(MessageEventInfo info, DlpUser recipient)
    {
        if (info.Message.Files is null || info.Message.Files.Length == 0)
            return;
        // Private attachments use their own event type, distinct from room-wide RoomFileSent.
        var requirement = await dlpRequirementChecker.Check(info.Message.DomainId, DlpEventType.RoomPrivateFileSent);
        if (!requirement.Satisfied)
            return;
        var domainAddress = await domainsCache.GetAddress(info.Message.DomainId);
        foreach (var file in info.Message.Files)
        {
            var dlpFileData = new DlpFileData
            {
                FileId = file.FileId,
                ContentType = file.ContentType,
                Size = file.Size,
                FileName = file.FileName,
                DownloadPath = domainAddress.GetPublicAddress() + "/api/file/" + file.FileId,
            };
            // Each private file event repeats the same recipient that the private text event used.
            await ProducePrivateFileSentEvent(info, dlpFileData, requirement, recipient);
        }
    }

    /// <summary>
    /// Builds one room-wide file event per attachment; unlike the text event it has no message
    /// text, only the message's client id to link it back.
    /// </summary>
    private async Task ProduceFileSentEvent(MessageEventInfo info, DlpFileData dlpFileData, DlpSendRequirement requirement)
    {
        var conferenceRoom = ConferenceRoom.Parse(info.Message.RoomName);
        var dlpEvent = new FileSentEvent
        {
            EventTime = info.Timestamp,
            DomainId = info.Message.DomainId,
            RoomName = conferenceRoom.RoomName,
            SessionHall = conferenceRoom.SessionHall,
            MessageId = info.Message.ClientId,
            Sender = info.Sender,
            SessionId = info.SessionId,
            File = dlpFileData,
            IpAddress = info.SenderIpAddress,
        };
        await dlpEventsProducer.Produce(requirement, dlpEvent);
    }

    /// <summary>
    /// Same shape as the room-wide file event, plus the recipient.
    /// </summary>
    private async Task ProducePrivateFileSentEvent(MessageEventInfo info, DlpFileData dlpFileData, DlpSendRequirement requirement, DlpUser recipient)
    {
        var conferenceRoom = ConferenceRoom.Parse(info.Message.RoomName);
        var dlpEvent = new PrivateFileSentEvent
        {
            EventTime = info.Timestamp,
            DomainId = info.Message.DomainId,
            RoomName = conferenceRoom.RoomName,
            SessionHall = conferenceRoom.SessionHall,
            MessageId = info.Message.ClientId,
            Sender = info.Sender,
            SessionId = info.SessionId,
            File = dlpFileData,
            Recipient = recipient,
            IpAddress = info.SenderIpAddress,
        };
        await dlpEventsProducer.Produce(requirement, dlpEvent);
    }

    private readonly IDlpRequirementChecker dlpRequirementChecker;
    private readonly IDlpEventsProducer dlpEventsProducer;
    private readonly IPrivateChatRecipientsCache privateChatRecipientsCache;
    private readonly IDomainsCache domainsCache;
    private readonly TimeProvider timeProvider;
    private readonly IDlpUsersService dlpUsersService;

    /// <summary>
    /// Bundles the per-message data so that every event built from one message uses identical
    /// sender, session, address and time values.
    /// </summary>
    private sealed record MessageEventInfo(
        ChatMessage Message,
        string SessionId,
        DlpUser Sender,
        string? IpAddress,
        DateTimeOffset Timestamp)
    {
        /// <summary>
        /// The IP address is exposed only for anonymous senders; for any other user type it is
        /// null, so their events carry no IP address.
        /// </summary>
        public string? SenderIpAddress => Sender.UserType == DlpUserType.Anonymous ? IpAddress : null;
    }
}
