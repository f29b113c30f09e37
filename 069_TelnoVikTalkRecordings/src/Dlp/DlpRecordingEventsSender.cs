/*
 * Builds Dlp events for recordings and passes them to the Dlp events producer: ready, started and
 * stopped for cloud recordings, and started and stopped for local ones. Each public method first
 * asks the requirement checker whether the domain requires that event type. It returns without
 * sending when the requirement is not satisfied. The same requirement object then goes to
 * RunProduce together with the event. Cloud streams, detected by IsStream or a non-empty
 * StreamKey, produce no events at all. For the ready event, the creator is resolved through the
 * Dlp users service, and the record path is built from the domain's cached address.
 */
using System.Threading.Tasks;

using TelnoVik.Talk.Dlp.Common.Extensions;
using TelnoVik.Talk.Dlp.Common.Models;
using TelnoVik.Talk.Dlp.Common.Models.Vcs.RecordingEvents;
using TelnoVik.Talk.Dlp.Common.Services;
using TelnoVik.Talk.Dlp.EventsProducers;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Helpers;

namespace TelnoVik.Talk.Recordings.Dlp
{
    public sealed class DlpRecordingEventsSender : IDlpRecordingEventsSender
    {
        public DlpRecordingEventsSender(
            IDomainsCache domainsCache,
            IDlpUsersService dlpUsersService,
            IDlpEventsProducer dlpEventsProducer,
            IDlpRequirementChecker dlpRequirementChecker)
        {
            this.domainsCache = domainsCache;
            this.dlpUsersService = dlpUsersService;
            this.dlpEventsProducer = dlpEventsProducer;
            this.dlpRequirementChecker = dlpRequirementChecker;
        }

        public async Task SendRecordingReadyEvent(ConferenceRecording recording)
        {
            // Streams are filtered before the requirement check, so the checker and producer are
            // never called for them.
            if (recording.IsStream())
                return;

            // The ready event is gated by OnRecordSend rather than a recording-specific event
            // type.
            var dlpRequirement = await dlpRequirementChecker.Check(recording.DomainId, DlpEventType.OnRecordSend);
            if (!dlpRequirement.Satisfied)
                return;
            // A null CreatedBy skips the users-service call and leaves CreatedBy on the event
            // null.
            var dlpUser = recording.CreatedBy != null ? await dlpUsersService.GetDlpUser(recording.CreatedBy.Id) : null;

            // RecordPath awaits a domain address lookup while the event is initialized, and this
            // lookup runs only after the requirement passed.
            var dlpEvent = new RecordingReadyEvent
                {
                    DomainId = recording.DomainId,
                    RoomName = recording.RoomName,
                    SessionHall = recording.SessionHall,
                    ConferenceKey = recording.ConferenceKey,
                    CreatedBy = dlpUser,
                    RecordPath = await BuildFilePath(recording),
                    RecordingKey = recording.UniqueKey,
                };
            dlpEventsProducer.RunProduce(dlpRequirement, dlpEvent);
        }

        /// <summary>
        /// The recording key is passed separately because StartRecordingParams carries the domain,
        /// room, initiator and participants but no key.
        /// </summary>
        public async Task SendCloudRecordingStartedEvent(string recordingKey, StartRecordingParams recordingParams)
        {
            // A non-empty StreamKey marks a stream start and suppresses the event, like IsStream
            // does in the ready and stopped methods.
            if (!string.IsNullOrEmpty(recordingParams.StreamKey))
                return;

            var dlpRequirement = await dlpRequirementChecker.Check(
                                     recordingParams.Domain.Id,
                                     DlpEventType.RecordingStarted);
            if (!dlpRequirement.Satisfied)
                return;

            // IsAvailableForAbsentUsers is true only when at least one participant is listed:
            // three participants give true, an empty array gives false.
            var dlpEvent = new RecordingStartedEvent
                {
                    DomainId = recordingParams.Domain.Id,
                    RoomName = recordingParams.ConferenceRoom.RoomName,
                    SessionHall = recordingParams.ConferenceRoom.SessionHall,
                    RecordingType = RecordingType.CloudRecording,
                    Initiator = recordingParams.Initiator.ToDlpUser(),
                    IsAutoRecording = recordingParams.IsAutoRecording,
                    IsAvailableForAbsentUsers = recordingParams.Participants.Length > 0,
                    RecordingKey = recordingKey,
                };
            dlpEventsProducer.RunProduce(dlpRequirement, dlpEvent);
        }

        /// <summary>
        /// Unlike the local stopped event, this cloud stopped event carries no initiator.
        /// </summary>
        public async Task SendCloudRecordingStoppedEvent(ConferenceRecording recording)
        {
            if (recording.IsStream())
                return;

            var dlpRequirement = await dlpRequirementChecker.Check(
                                     recording.DomainId,
                                     DlpEventType.RecordingStopped);
            if (!dlpRequirement.Satisfied)
                return;

            var dlpEvent = new RecordingStoppedEvent
                {
                    DomainId = recording.DomainId,
                    RoomName = recording.RoomName,
                    SessionHall = recording.SessionHall,
                    RecordingType = RecordingType.CloudRecording,
                    RecordingKey = recording.UniqueKey,
                };
            dlpEventsProducer.RunProduce(dlpRequirement, dlpEvent);
        }

        /// <summary>
        /// Local recordings have no stream filter. The caller supplies the domain, room, initiator
        /// and file path directly, with no ConferenceRecording involved.
        /// </summary>
        public async Task SendLocalRecordingStartedEvent(string domainId, string roomName, string sessionHall, User initiator, string path)
        {
            var dlpRequirement = await dlpRequirementChecker.Check(
                                     domainId,
                                     DlpEventType.RecordingStarted);
            if (!dlpRequirement.Satisfied)
                return;

            var dlpEvent = new RecordingStartedEvent
                {
                    DomainId = domainId,
                    RoomName = roomName,
                    SessionHall = sessionHall,
                    RecordingType = RecordingType.LocalRecording,
                    Initiator = initiator.ToDlpUser(),
                    Path = path,
                };
            dlpEventsProducer.RunProduce(dlpRequirement, dlpEvent);
        }

        /// <summary>
        /// The local stopped event includes the initiator but no path.
        /// </summary>
        public async Task SendLocalRecordingStoppedEvent(string domainId, string roomName, string sessionHall, User initiator)
        {
            var dlpRequirement = await dlpRequirementChecker.Check(
                                     domainId,
                                     DlpEventType.RecordingStopped);
            if (!dlpRequirement.Satisfied)
                return;

            var dlpEvent = new RecordingStoppedEvent
                {
                    DomainId = domainId,
                    RoomName = roomName,
                    SessionHall = sessionHall,
                    RecordingType = RecordingType.LocalRecording,
                    Initiator = initiator.ToDlpUser(),
                };
            dlpEventsProducer.RunProduce(dlpRequirement, dlpEvent);
        }

        /// <summary>
        /// Takes the domain and unique key from the recording and delegates to the string overload.
        /// </summary>
        private async Task<string> BuildFilePath(ConferenceRecording recording)
        {
            return await BuildFilePath(recording.DomainId, recording.UniqueKey);
        }

        /// <summary>
        /// Awaits the cached domain address, then lets RecordingUrlBuilder combine it with the
        /// recording key into the RecordPath.
        /// </summary>
        private async Task<string> BuildFilePath(string domainId, string recordingKey)
        {
            return RecordingUrlBuilder.Build(
                await domainsCache.GetAddress(domainId),
                recordingKey);
        }

        /// <summary>
        /// All four dependencies are injected once and only read afterwards.
        /// </summary>
        private readonly IDomainsCache domainsCache;
        private readonly IDlpUsersService dlpUsersService;
        private readonly IDlpEventsProducer dlpEventsProducer;
        private readonly IDlpRequirementChecker dlpRequirementChecker;
    }
}
