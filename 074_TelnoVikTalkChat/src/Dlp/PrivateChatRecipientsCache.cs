/*
 * Finds who receives a sender's message in a two-person chat channel and caches the answer.
 * GetPrivateChatRecipient caches one entry per sender under a domain, room, channel and sender
 * key. On a miss it loads the channel's participants through a second cache entry and picks the
 * participant who is not the sender. It builds that DlpUser from the participant's anonymous
 * fields or from the users service. Both entries use CachePeriod.
 */
using TelnoVik.Talk.Chat.Entities;
using TelnoVik.Talk.DistributedCache.Abstractions;
using TelnoVik.Talk.Dlp.Common.Extensions;
using TelnoVik.Talk.Dlp.Common.Models;
using TelnoVik.Talk.Platform.Users.Services;

namespace TelnoVik.Talk.Chat.Dlp;

public class PrivateChatRecipientsCache : IPrivateChatRecipientsCache
{
    public PrivateChatRecipientsCache(
        IChatChannelService chatChannelService,
        IUsersService usersService,
        ITalkInMemoryCache cache)
    {
        this.chatChannelService = chatChannelService;
        this.usersService = usersService;
        this.cache = cache;
    }

    public async Task<DlpUser?> GetPrivateChatRecipient(string domainId, string roomName, string channelId, string senderId)
    {
        // The key includes roomName, so two rooms sharing a domain and channel id keep separate
        // cached recipients.
        var key = $"private.receiver.{domainId}.{roomName}.{channelId}.{senderId}";

        // A null sender returns null before the cache is touched, so no entry is made under a key
        // with an empty sender part.
        if (senderId == null!)
            return null;

        return await cache.GetOrCreate(
            key,
            async _ => await GetDlpReceiverFromChannel(domainId, roomName, channelId, senderId),
            CachePeriod);
    }

    private async Task<ChatChannelParticipant[]?> GetPrivateChatParticipants(string domainId, string roomName, string channelId)
    {
        var key = $"private.participants.{domainId}.{roomName}.{channelId}";

        return await cache.GetOrCreate(
            key,
            async _ =>
            {
                var channel = await chatChannelService.Get(domainId, roomName, channelId);

                // Only a channel with exactly two participants is kept. A missing channel, or one
                // of any other size, yields null.
                return channel?.Participants.Length is 2
                    ? channel.Participants
                    : null;
            },
            CachePeriod);
    }

    private async Task<DlpUser?> GetDlpReceiverFromChannel(string domainId, string roomName, string channelId, string senderId)
    {
        var participants = await GetPrivateChatParticipants(domainId, roomName, channelId);

        if (participants?.Length is not 2)
            return null;

        // The receiver matches the sender by neither UserId nor AnonymousId. With participants u1
        // and anonymous a7, sender u1 gets a7.
        var receiverParticipant = participants.FirstOrDefault(p => p.UserId != senderId && p.AnonymousId != senderId);
        if (receiverParticipant is null)
            return null;

        // An anonymous receiver is built from its stored id and name with no lookup. Others are
        // fetched by UserId and give null if no user is found.
        return receiverParticipant.IsAnonymous()
            ? ToAnonymousDlpUser(receiverParticipant)
            : await GetDlpUser(receiverParticipant.UserId);
    }

    private static DlpUser ToAnonymousDlpUser(ChatChannelParticipant participant)
    {
        return DlpUser.CreateAnonymous(participant.AnonymousId!, participant.AnonymousName!);
    }

    private async Task<DlpUser?> GetDlpUser(string? userId)
    {
        var user = await usersService.GetById(userId!);
        return user?.ToDlpUser();
    }

    private readonly IChatChannelService chatChannelService;
    private readonly IUsersService usersService;
    private readonly ITalkInMemoryCache cache;

    private static readonly TimeSpan CachePeriod = TimeSpan.FromMinutes(45);
}
