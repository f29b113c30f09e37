/*
 * Turns a stored recording task into the parameters a recorder needs to join the room. It issues a
 * sign-in token, resolves the domain's public address, looks up the room to get its PIN, and
 * builds the recorder URL. It also checks whether Wayland should be used. Each step is awaited in
 * turn. The address is produced before the URL and the Wayland check because both of them need it.
 * Persistence, boosting, metrics, history and host pool work are passed to the base service.
 */
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Broadcasting.HostPool;
using TelnoVik.Talk.Broadcasting.Tasks.Recordings.Domain;
using TelnoVik.Talk.Broadcasting.Tasks.Services;
using TelnoVik.Talk.Experiments.Models;
using TelnoVik.Talk.Experiments.Services;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Rooms.Entities;
using TelnoVik.Talk.Rooms.Services;
using TelnoVik.Talk.Rooms.Utils;
using TelnoVik.Talk.TelemetryMetrics;
using TelnoVik.Talk.SignInTokens;

namespace TelnoVik.Talk.Broadcasting.Tasks.Recordings
{
    public class RecordingTasksService : BroadcastingTasksService<RecordingTask>, IRecordingTasksService
    {
        public RecordingTasksService(
            ISignInTokenService signInTokens,
            IUserDomainsService domains,
            IRoomsService rooms,
            IExperimentService experiments,
            IRecordingTasksRepository repository,
            IBroadcastingTaskBooster booster,
            ITelemetryMetricsService metricsService,
            ISendBroadcastingTaskHistory taskHistory,
            IBroadcastingHostPoolService poolService,
            ILogger<RecordingTasksService> logger
        )
            : base(repository, booster, metricsService, taskHistory, poolService, logger)
        {
            _signInTokens = signInTokens;
            _domains = domains;
            _rooms = rooms;
            _experiments = experiments;
        }

        public async Task<StartRecordingParams> CreateStartRecordingParams(RecordingTask task, CancellationToken token = default)
        {
            // The token is valid for one day, is issued for the task creator, and asks for the
            // recorder flag (the token is used by the recorder).
            var signInToken = await _signInTokens.EmitNew(SignInToken.Create(task.Options.DomainId,
                task.Options.ConferenceRoom.RoomName,
                UserRef.Create(task.Options.CreatorId),
                TimeSpan.FromDays(1),
                isRecorder: true)
            );

            // Everything after this depends on address.Url: the recorder URL is built on it and
            // the Wayland experiment is checked against it.
            var address = await _domains.EnsurePublicDomainAddress(task.Options.DomainId);

            // The room may not exist. In that case room is null, no PIN is passed and the URL
            // simply has no pinCode argument.
            var room = await _rooms.GetByName(task.Options.DomainId, task.Options.ConferenceRoom.RoomName);

            // The recorder type comes from StreamingUrl. Null or empty gives "recording", and
            // anything else gives "streaming".
            var recorderUrl = BuildRecordingUrl(
                address.Url,
                task.Options.ConferenceRoom,
                string.IsNullOrEmpty(task.Options.StreamingUrl) ? "recording" : "streaming",
                room?.PinCode,
                task.Options.RoomTicketId,
                task.Options.Immutable);

            var useWayland = await IsWaylandEnabled(task, address.Url);

            return new StartRecordingParams(task.Options.RecordingPublicKey,
                recorderUrl,
                task.Options.StreamingUrl,
                task.Options.EnableStreamingRecording,
                task.Options.MaxDuration,
                task.Options.AudioRecording,
                task.Options.RecordingScreenSize,
                task.Options.StreamingKey,
                signInToken.Key,
                useWayland);
        }

        /// <summary>
        /// Streaming tasks always return false without checking the experiment. Plain recordings
        /// turn Wayland on only when the "McuUseWayland" experiment is enabled for this domain
        /// address.
        /// </summary>
        private async Task<bool> IsWaylandEnabled(RecordingTask task, string domainAddress)
        {
            if(!string.IsNullOrEmpty(task.Options.StreamingUrl))
                return false;
            return await _experiments.IsExperimentEnabled("McuUseWayland", new ExperimentOptions {DomainAddress = domainAddress});
        }

        /// <summary>
        /// Builds the recorder URL from the base URI that CreateUriBuilder gives for the domain and
        /// room, plus query arguments. recorderType is always added. pinCode and ticketId are added
        /// only when non-empty, and immutable only when true. For example, PIN "1234", no ticket
        /// and not immutable gives "?recorderType=recording&amp;pinCode=1234".
        /// </summary>
        private static string BuildRecordingUrl(
            string domainAddress,
            ConferenceRoom room,
            string recorderType,
            string? roomPinCode,
            string? ticketId,
            bool immutable
        )
        {
            var uriBuilder = CreateUriBuilder(domainAddress, room);
            var args = new List<KeyValuePair<string, string>>
                {
                    new("recorderType", recorderType)
                };
            if (!string.IsNullOrEmpty(roomPinCode))
                args.Add(new KeyValuePair<string, string>("pinCode", roomPinCode));
            if (!string.IsNullOrEmpty(ticketId))
                args.Add(new KeyValuePair<string, string>("ticketId", ticketId));
            if(immutable)
                args.Add(new KeyValuePair<string, string>("immutable", "true"));

            // QueryHelpers.AddQueryString adds the arguments in list order and URL-encodes each
            // key and value.
            return QueryHelpers.AddQueryString(uriBuilder.ToString(), args);
        }

        private readonly IUserDomainsService _domains;
        private readonly IExperimentService _experiments;
        private readonly IRoomsService _rooms;
        private readonly ISignInTokenService _signInTokens;
    }
}
