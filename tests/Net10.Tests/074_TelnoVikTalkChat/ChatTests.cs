/*
 * Hosts the chat module together with the audit log and common modules on Mongo and Elasticsearch
 * fixtures. The tests cover message listing by filter, messages hidden by default, and the DLP
 * events sent for room and private messages. Every message and event the host publishes lands in
 * _published, a PublishedMessages instance handed to RoomsHost.Build. A random run string goes
 * into each domain id, so tests sharing the fixture servers see only their own data. The DLP tests
 * first store a domain that observes exactly one DLP event type.
 */
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TelnoVik.Talk.AuditLog;
using TelnoVik.Talk.Chat;
using TelnoVik.Talk.Chat.Dlp;
using TelnoVik.Talk.Chat.Entities;
using TelnoVik.Talk.Chat.Events;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Dlp.Common.Models;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Extensions;
using Tests.TelnoVikTalk025;
using Tests.TelnoVikTalkAuditLog;
using Tests.TelnoVikTalkMongoDbExtensions;
using Tests.TelnoVikTalkRooms;
using Xunit;
using DomainDlpEventType = TelnoVik.Talk.Platform.UserDomains.Domain.DlpEventType;

namespace Tests.TelnoVikTalkChat;

/// <summary>What a Talk service host loads next to the chat module: the audit log and the common services.</summary>
[DependsOn(typeof(ChatModule), typeof(AuditLogModule), typeof(CommonModule))]
public class ChatHostModule : Module
{
    /// <summary>
    /// Nothing is registered here. The module matters only for the modules listed in its DependsOn
    /// attribute.
    /// </summary>
    public override void ConfigureDependencies(IServiceCollection dependencies)
    {
    }
}

public class ChatTests : IClassFixture<MongoServerFixture>, IClassFixture<ElasticServerFixture>, IAsyncLifetime
{
    private readonly IHost _host;
    private readonly PublishedMessages _published = new();
    private readonly string _run = Guid.NewGuid().ToString("N")[..12];
    private readonly UserInfo _anna = UserInfo.CreateAnonymous("Anna", "anon-anna");
    private readonly UserInfo _boris = UserInfo.CreateAnonymous("Boris", "anon-boris");

    public ChatTests(MongoServerFixture mongo, ElasticServerFixture elastic)
    {
        // The users settings are added on top of what RoomsHost.Build registers.
        _host = RoomsHost.Build<ChatHostModule>(mongo, elastic, _run, _published, (configuration, services) => services.AddUsersSettings(configuration));
    }

    private IChatService Chat => _host.Services.GetRequiredService<IChatService>();

    public Task InitializeAsync() => _host.StartAsync();

    public async Task DisposeAsync()
    {
        await _host.StopAsync();
        _host.Dispose();
    }

    [Fact]
    public async Task A_rooms_messages_are_listed_by_channel_period_author_and_status()
    {
        var domainId = "domain-" + _run;
        var lastHour = DateTime.UtcNow.AddHours(-1);
        var earlier = Message(domainId, "m0", "Yesterday's question", ChatChannels.Questions, _anna, ChatMessageStatus.Open);
        // Setting the message three hours in the past puts it before lastHour, so the fromDate
        // filter below leaves it out.
        earlier.Created = DateTime.UtcNow.AddHours(-3);
        foreach (var message in new[]
                 {
                     earlier,
                     Message(domainId, "m1", "When do we start?", ChatChannels.Questions, _anna, ChatMessageStatus.Open),
                     Message(domainId, "m2", "Is there a recording?", ChatChannels.Questions, _boris, ChatMessageStatus.Answered),
                     Message(domainId, "m3", "Hello", ChatChannels.General, _anna, ChatMessageStatus.Unknown),
                 })
            Assert.True(await Chat.TryAddMessage(message, "session-1"));

        // With fromDate one hour back, m0 is dropped and m1 and m2 remain. Filtering by Anna as
        // author, or by Open status, instead gives m0 and m1.
        Assert.Equal(["m1", "m2"], await ClientIds(Chat.GetMessages(domainId, "daily", ChatChannels.Questions, fromDate: lastHour)));
        Assert.Equal(["m0", "m1"], await ClientIds(Chat.GetMessages(domainId, "daily", ChatChannels.Questions, author: _anna)));
        Assert.Equal(["m0", "m1"], await ClientIds(Chat.GetMessages(domainId, "daily", ChatChannels.Questions, status: ChatMessageStatus.Open)));
        Assert.Equal(["m3"], await ClientIds(Chat.GetMessages(domainId, "daily", ChatChannels.General, pageSize: 10)));
        // Each of the four added messages publishes one ChatNewMessageEvent for this domain.
        Assert.Equal(4, _published.Events.OfType<ChatNewMessageEvent>().Count(e => e.DomainId == domainId));
    }

    [Fact]
    public async Task Removed_messages_polls_and_thread_replies_stay_out_of_a_channel_unless_asked_for()
    {
        var domainId = "domain-" + _run;
        var kept = Message(domainId, "kept", "Agenda", ChatChannels.General, _anna, ChatMessageStatus.Unknown);
        var removed = Message(domainId, "removed", "Oops", ChatChannels.General, _anna, ChatMessageStatus.Unknown);
        var poll = ChatMessage.Create(domainId, "poll", "Lunch?", ChatChannels.General, "daily", _boris, "poll-1");
        // The eighth argument, "kept", is the client id of the message this reply belongs to in a
        // thread.
        var reply = ChatMessage.Create(domainId, "reply", "Noted", ChatChannels.General, "daily", _boris, null, "kept", false, ChatMessageStatus.Unknown);
        foreach (var message in new[] { kept, removed, poll, reply })
            await Chat.TryAddMessage(message, null);
        await Chat.DeleteMessage(removed, UserRef.Create("moderator-1"), null);

        // With all four flags false, only the plain message "kept" is listed.
        Assert.Equal(["kept"], await ClientIds(Chat.GetMessages(domainId, "daily", ChatChannels.General, false, false, false, false)));
        // With the last three flags set, the poll, the deleted message and the thread reply are
        // listed as well.
        Assert.Equal(["kept", "poll", "removed", "reply"], await ClientIds(Chat.GetMessages(domainId, "daily", ChatChannels.General, false, true, true, true)));
        // The count covers three of the four messages.
        Assert.Equal(3, await Chat.GetMessagesCount(domainId, "daily", ChatChannels.General));
        // Asking for the threads of "kept" returns only its reply.
        Assert.Equal(["reply"], await ClientIds(Chat.GetThreadsMessages(domainId, "daily", ChatChannels.General, ["kept"])));
    }

    [Fact]
    public async Task A_chat_message_goes_to_DLP_only_for_the_event_types_the_domain_observes()
    {
        var domainId = await NewDomainObserving(DomainDlpEventType.RoomMessageSent);
        var files = new[] { ChatFileAttachment.Create("file-1", "plan.pdf", "application/pdf", 1024, null) };
        // The message carries a file. The domain observes only RoomMessageSent, so no
        // FileSentEvent is expected.
        var message = ChatMessage.Create(domainId, "m1", "See the plan", ChatChannels.General, "daily", _anna, files, null, false, ChatMessageStatus.Unknown);

        await _host.Services.GetRequiredService<IDlpChatEventsSender>().SendMessageEvent(message, "session-1", "127.0.0.1");

        var sent = Assert.Single(_published.Events.OfType<RoomMessageSentEvent>());
        Assert.Equal("See the plan", sent.Message);
        Assert.Equal("Anna", sent.Sender.Name);
        Assert.Empty(_published.Events.OfType<FileSentEvent>());
    }

    [Fact]
    public async Task A_private_message_goes_to_DLP_with_the_other_participant_of_its_channel()
    {
        var domainId = await NewDomainObserving(DomainDlpEventType.RoomPrivateMessageSent);
        var channels = _host.Services.GetRequiredService<IChatChannelService>();
        // A private channel "private-1" in room "daily" is stored with Anna and Boris as its
        // participants.
        await channels.GetOrCreate(new ChatChannel(null, domainId, "daily", "private-1", "anna-boris",
            [new ChatChannelParticipant(null, "anon-anna", "Anna"), new ChatChannelParticipant(null, "anon-boris", "Boris")], DateTime.UtcNow));
        var message = ChatMessage.Create(domainId, "m1", "Just between us", "private-1", "daily", _anna, null, null, false, ChatMessageStatus.Unknown);

        await _host.Services.GetRequiredService<IDlpChatEventsSender>().SendMessageEvent(message, "session-1", null);

        var sent = Assert.Single(_published.Events.OfType<RoomPrivateMessageSentEvent>());
        // Anna sent the message, so the recipient is the other participant, Boris, with the
        // Anonymous user type.
        Assert.Equal(("anon-boris", "Boris", DlpUserType.Anonymous), (sent.Recipient.UserId, sent.Recipient.Name, sent.Recipient.UserType));
        Assert.Empty(_published.Events.OfType<RoomMessageSentEvent>());
        Assert.Single(await channels.Get(domainId, ["private-1"]));
    }

    [Fact]
    public async Task Private_channels_of_the_same_id_in_two_rooms_go_to_DLP_with_their_own_participants()
    {
        var domainId = await NewDomainObserving(DomainDlpEventType.RoomPrivateMessageSent);
        var channels = _host.Services.GetRequiredService<IChatChannelService>();
        var sender = _host.Services.GetRequiredService<IDlpChatEventsSender>();
        await channels.GetOrCreate(new ChatChannel(null, domainId, "daily", "private-1", "anna-boris",
            [new ChatChannelParticipant(null, "anon-anna", "Anna"), new ChatChannelParticipant(null, "anon-boris", "Boris")], DateTime.UtcNow));
        // The channel id is the same as the one above but the room is "weekly", and Vera is Anna's
        // partner. The recipient must be resolved within each message's own room.
        await channels.GetOrCreate(new ChatChannel(null, domainId, "weekly", "private-1", "anna-vera",
            [new ChatChannelParticipant(null, "anon-anna", "Anna"), new ChatChannelParticipant(null, "anon-vera", "Vera")], DateTime.UtcNow));

        await sender.SendMessageEvent(ChatMessage.Create(domainId, "m1", "Hi Boris", "private-1", "daily", _anna, null, null, false, ChatMessageStatus.Unknown), "session-1", null);
        await sender.SendMessageEvent(ChatMessage.Create(domainId, "m2", "Hi Vera", "private-1", "weekly", _anna, null, null, false, ChatMessageStatus.Unknown), "session-1", null);

        // The message to "daily" goes to Boris and the one to "weekly" goes to Vera, in send
        // order.
        Assert.Equal(["anon-boris", "anon-vera"], _published.Events.OfType<RoomPrivateMessageSentEvent>().Select(e => e.Recipient.UserId));
    }

    private static ChatMessage Message(string domainId, string clientId, string text, string channelId, UserInfo author, ChatMessageStatus status) =>
        ChatMessage.Create(domainId, clientId, text, channelId, "daily", author, null, null, false, status);

    /// <summary>
    /// The client ids are sorted so that assertions don't depend on the order the service returns
    /// messages in.
    /// </summary>
    private static async Task<string[]> ClientIds(Task<ChatMessage[]> messages) => (await messages).Select(m => m.ClientId).Order().ToArray();

    private async Task<string> NewDomainObserving(DomainDlpEventType observed)
    {
        var domain = UserDomain.Create("dlp-" + _run, "DLP " + _run, UserDomainAuthInfo.Empty);
        // DLP is activated first and then given the list of observed event types, which holds only
        // the one passed in.
        domain.Features.Dlp.Activate();
        domain.Features.Dlp.Modify(true, new DlpObservedEvents { DlpEventTypes = [observed] }, "https://dlp.localhost/events", DlpType.Other, false, false);
        // The domain is stored with its own host name, and its id is returned for use in the
        // messages.
        await _host.Services.GetRequiredService<IUserDomainsService>().Create(domain, $"dlp-{_run}.talk.localhost");
        return domain.Id;
    }
}
