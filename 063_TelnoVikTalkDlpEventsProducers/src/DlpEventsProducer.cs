/*
 * Decides whether a DLP event is published and enriches it before sending. It drops events whose
 * requirement is unmet or whose room is a stream, stamps conference events with the current
 * conference key, then publishes through IMessageSender. RunProduce runs the same path without
 * awaiting, logging failures instead of throwing them.
 */
using System.Threading.Tasks;
using Backyard.Messaging;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.ConferencesHistory.Services;
using TelnoVik.Talk.Common.Extensions;
using TelnoVik.Talk.Dlp.Common.Models;
using TelnoVik.Talk.Dlp.EventsProducers.Cache;

namespace TelnoVik.Talk.Dlp.EventsProducers
{
    public sealed class DlpEventsProducer : IDlpEventsProducer
    {
        public DlpEventsProducer(IMessageSender messageSender, IRoomsCache roomsCache, IConferencesHistoryService conferencesHistoryService, ILogger<DlpEventsProducer> logger)
        {
            messageSender_ = messageSender;
            roomsCache_ = roomsCache;
            conferencesHistoryService_ = conferencesHistoryService;
            logger_ = logger;
        }

        public async Task Produce<T>(DlpSendRequirement requirement, T @event) where T : DlpEventBase, new()
        {
            // An unmet requirement ends the call before any cache, history or sender call.
            if (!requirement.Satisfied)
                return;

            if (@event is DlpRoomEventBase roomEvent)
            {
                var roomCacheEntry = await roomsCache_.Get(roomEvent.DomainId, roomEvent.RoomName);
                // Stream rooms produce no DLP events; this check runs before the conference
                // lookup, so a skipped event never reaches GetOrAddCurrentConference.
                if (roomCacheEntry.IsStream)
                    return;
            }

            if (@event is DlpConferenceEventBase conferenceEvent)
            {
                // GetOrAddCurrentConference creates the current conference when none exists yet, so the event
                // always gets a key; this mutates the passed event.
                var conferenceHistory = await conferencesHistoryService_.GetOrAddCurrentConference(conferenceEvent.DomainId, conferenceEvent.RoomName);
                conferenceEvent.ConferenceKey = conferenceHistory.Key;
            }

            // Publishing comes last, so the sent event already carries the conference key.
            await messageSender_.PublishEventAsync(@event);
        }

        /// <summary>
        /// Callers get control back at once; an exception from Produce goes to the handler, which
        /// logs a warning naming the event's runtime type.
        /// </summary>
        public void RunProduce<T>(DlpSendRequirement requirement, T @event) where T : DlpEventBase, new() =>
            Produce(requirement, @event)
                .SafeFireAndForget(e => logger_.LogWarning(e, "Ошибка при отправке события {EventName} в очередь DLP", @event.GetType().Name));


        private readonly IMessageSender messageSender_;
        private readonly IRoomsCache roomsCache_;
        private readonly IConferencesHistoryService conferencesHistoryService_;

        private readonly ILogger<DlpEventsProducer> logger_;
    }
}
