/*
 * Sends email notifications about a note to the users registered on the conference or recording
 * the note links to, and stores each notification's state as a NoteNotification record.
 * SendNotification collects the recipients and template variables, then emails every recipient at
 * once and returns per-user failures. SendScheduledNotification processes the conferences it is
 * given: first it migrates notifications still stored inside notes, then it sends the records
 * still marked Scheduled. Both scheduled passes send through SendNotification and save the outcome
 * with UpsertNotification, so a processed record leaves the Scheduled state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Backyard.Data;
using Microsoft.Extensions.Logging;
using MongoDB.Driver;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Data.Collections;
using TelnoVik.Talk.Common.Data.Sanitize;
using TelnoVik.Talk.Common.Log;
using TelnoVik.Talk.ConferencesHistory.Entities;
using TelnoVik.Talk.ConferencesHistory.Services;
using TelnoVik.Talk.Email.Abstractions;
using TelnoVik.Talk.MongoDb.Extensions;
using TelnoVik.Talk.Notes.Data;
using TelnoVik.Talk.Notes.Enums;
using TelnoVik.Talk.Notes.Extensions;
using TelnoVik.Talk.Notes.Models;
using TelnoVik.Talk.Notes.Notification;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Services;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Recordings.Services;

namespace TelnoVik.Talk.Notes.Services
{
    public class NoteNotificationService : INoteNotificationService
    {
        /// <summary>
        /// Keeps the injected collaborators; no work is done until a method is called.
        /// </summary>
        public NoteNotificationService(
            IEmailSender emailSender,
            IUsersService usersService,
            IUserDomainsService domainsService,
            INotesRepository notesRepository,
            IExtendedRepository<NoteNotification> noteNotificationsRepository,
            IRecordingsService recordingsService,
            IConferencesHistoryService conferencesHistoryService,
            ILogger<NoteNotificationService> logger)
        {
            _emailSender = emailSender;
            _usersService = usersService;
            _domainsService = domainsService;
            _notesRepository = notesRepository;
            _noteNotificationsRepository = noteNotificationsRepository;
            _recordingsService = recordingsService;
            _conferencesHistoryService = conferencesHistoryService;
            _logger = logger;
        }

        /// <summary>
        /// When both targetType and targetKey are null the target conditions are switched off, so
        /// any notification of the note matches. Otherwise both must match, and null is then
        /// compared literally. Removed records are skipped unless includeRemoved is true. Only the
        /// first match is returned, or null when none exists.
        /// </summary>
        public async Task<NoteNotification?> GetNotification(string domainId, string noteId, NoteLinkTargetType? targetType, string? targetKey, bool includeRemoved = false)
        {
            var isLegacyRequest = targetType == null && targetKey == null;
            var filter = Builders<NoteNotification>.Filter.Where(notification =>
                notification.DomainId == domainId &&
                notification.NoteId == noteId &&
                (isLegacyRequest || notification.TargetType == targetType) &&
                (isLegacyRequest || notification.TargetKey == targetKey) &&
                (includeRemoved || !notification.IsRemoved));
            var notifications = await _noteNotificationsRepository.Find(filter);
            return notifications.FirstOrDefault();
        }

        public async Task UpsertNotification(NoteNotification notification)
        {
            // A record is identified by domain, note, target type and target key, so saving again
            // with the same four values addresses the same record.
            var filter = Builders<NoteNotification>.Filter.Where(n =>
                n.DomainId == notification.DomainId &&
                n.NoteId == notification.NoteId &&
                n.TargetType == notification.TargetType &&
                n.TargetKey == notification.TargetKey);
            await _noteNotificationsRepository.UpsertAll(new List<(NoteNotification, FilterDefinition<NoteNotification>)> {(notification, filter)});
        }

        [Obsolete("Оставлено для обратной совместимости отправки запланированных писем")]
        public async Task RemoveNotification(Note note)
        {
            // Clears the notification embedded in the note and saves the note. Once cleared, the
            // note no longer matches the legacy scheduled filter.
            note = note with {Notification = null};
            await _notesRepository.UpdateAsync(note);
        }

        public async Task RemoveNotification(NoteNotification notification)
        {
            // Soft removal: the record is kept but flagged, so GetNotification skips it unless
            // includeRemoved is set.
            notification.MarkAsRemoved();
            await _noteNotificationsRepository.UpdateAsync(notification);
        }

        public async Task<NoteNotificationError[]> SendNotification(UserDomain domain, NoteNotificationParameters parameters)
        {
            // The note's creator is loaded because the template shows the creator's short name as
            // the sender.
            var owner = await _usersService.GetById(parameters.Note.CreatedBy.Id);
            var userIdsToSend = await GetUsersToNotify(domain.Id, parameters);
            var usersToSend = await _usersService.GetByIds(userIdsToSend.ToArray());

            var domainAddresses = await _domainsService.GetDomainAddresses(new[] {domain.Id});

            // Variables are built once and shared by every recipient's email. An exception here,
            // such as Single not finding exactly one primary address, escapes this method instead
            // of being recorded per user.
            var templateVariables = GetTemplateVariables(owner, parameters, domainAddresses);

            // A concurrent set is used because the per-user lambdas below run concurrently and add
            // failures from different tasks.
            var errors = new ConcurrentSet<NoteNotificationError>();
            await Task.WhenAll(
                usersToSend
                    .Select(async user =>
                    {
                        // A failure for one recipient is recorded with that user's id and the
                        // exception message, and the other sends still run. When there are no
                        // recipients the result is an empty array.
                        try
                        {
                            await NotifyParticipant(domain, user, templateVariables);
                        }
                        catch (Exception e)
                        {
                            errors.Add(new NoteNotificationError(user.Id, e.Message));
                        }
                    }));

            return errors.ToArray();
        }

        public async Task SendScheduledNotification(ConferenceHistory[] conferences)
        {
            // The legacy pass runs first and writes its results as Sent or Error. The new pass
            // selects only Scheduled records, so notes migrated here are not emailed a second
            // time.
            await SendScheduledNotificationLegacy(conferences);
            await SendScheduledNotificationNew(conferences);
        }

        private async Task SendScheduledNotificationNew(ConferenceHistory[] conferences)
        {
            // Conferences are matched by Key against the notification's TargetKey. The sequence is
            // not materialized and is used inside the filter expression.
            var conferenceKeys = conferences.Select(c => c.Key);
            var filterNotifications = Builders<NoteNotification>.Filter.Where(notification =>
                conferenceKeys.Contains(notification.TargetKey) &&
                notification.State == NoteNotifyState.Scheduled &&
                !notification.IsRemoved);
            var notifications = await _noteNotificationsRepository.Find(filterNotifications);

            var notesIds = notifications.Select(n => n.NoteId).ToArray();
            var notes = await _notesRepository.GetByIds(notesIds);
            var notesDict = notes.ToDictionary(n => n.Id, n => n);

            // Domains are fetched once per distinct id rather than once per notification.
            var uniqueDomainsIds = notifications.Select(notify => notify.DomainId).Distinct().ToArray();
            var domainsDict = await _domainsService.GetByIds(uniqueDomainsIds);

            await Task.WhenAll(notifications.Select(async notification =>
            {
                // Every log entry written while this notification is handled carries its id.
                using var logScope = LogContextScope.Create(("notificationId", notification.Id));

                // A missing domain is only logged. The record keeps its Scheduled state and can be
                // picked up again by a later call for the same conference.
                if (!domainsDict.TryGetValue(notification.DomainId, out var domain))
                {
                    _logger.LogError("Не найдено пространство, указанное в нотификации");
                    return;
                }

                // A missing note, or a note no longer linked to the target, cannot be delivered,
                // so the record is set to Canceled and is not retried.
                if (!notesDict.TryGetValue(notification.NoteId, out var note))
                {
                    await CancelNotification(notification, "Не найдена заметка, указанная в нотификации {NoteId}", notification.NoteId);
                    return;
                }

                var noteLink = note.Links.FirstOrDefault(link => link.TargetKey == notification.TargetKey && link.Type == notification.TargetType);
                if (noteLink == null)
                {
                    await CancelNotification(notification, "Заметка не связана с артефактом {TargetType} {TargetKey}", notification.TargetType, notification.TargetKey);
                    return;
                }

                var parameters = new NoteNotificationParameters
                {
                    Note = note,
                    NotificationParameters = noteLink.ToNotificationParameters(),
                    TimezoneOffset = notification.TimezoneOffset
                };

                // The outcome is stored on a copy. With no errors the state is Sent and Errors is
                // cleared to null. With errors the state is Error and the failed user ids are
                // kept. ActionDate records the time in UTC.
                var sendErrors = await SendNotification(domain, parameters);
                var newNotification = notification with
                {
                    State = sendErrors.Length == 0 ? NoteNotifyState.Sent : NoteNotifyState.Error,
                    Errors = sendErrors.Length == 0 ? null : sendErrors,
                    ActionDate = DateTime.UtcNow
                };
                await UpsertNotification(newNotification);
            }));
        }

        /// <summary>
        /// The message is passed as a structured logging template with args as its placeholder
        /// values, then the record is saved as Canceled with the current UTC time.
        /// </summary>
        private async Task CancelNotification(NoteNotification notification, string message, params object[] args)
        {
            _logger.LogWarning(message, args);
            await UpsertNotification(
                notification with
                {
                    State = NoteNotifyState.Canceled,
                    ActionDate = DateTime.UtcNow
                });
        }

        [Obsolete("Оставлено для обратной совместимости отправки запланированных писем")]
        private async Task SendScheduledNotificationLegacy(ConferenceHistory[] conferences)
        {
            // The legacy data links conferences by TargetId and matches them to
            // ConferenceHistory.Id, unlike the new path, which uses keys.
            var conferenceIds = conferences.Select(c => c.Id);

            // Selects non-removed notes whose embedded notification is Scheduled and that have a
            // Conference link to one of the given conferences.
            var filterNotes = Builders<Note>.Filter.And(
                Builders<Note>.Filter.ElemMatch(note => note.Links, link => link.Type == NoteLinkTargetType.Conference && conferenceIds.Contains(link.TargetId)),
                Builders<Note>.Filter.Eq(note => note.Notification!.State, NoteNotifyState.Scheduled),
                Builders<Note>.Filter.Eq(note => note.IsRemoved, false));
            var notes = await _notesRepository.Find(filterNotes);

            var conferencesDict = conferences.ToDictionary(conference => conference.Id);
            var uniqueDomainsIds = notes.Select(notify => notify.DomainId).Distinct().ToArray();
            var domainsDict = await _domainsService.GetByIds(uniqueDomainsIds);
            await Task.WhenAll(notes.Select(async note =>
            {
                using var logScope = LogContextScope.Create(("noteId", note.Id));
                var notification = note.Notification!;
                // The link is found again in memory because the database filter only says that
                // some matching link exists. The first Conference link pointing at a given
                // conference is used.
                var link = note.Links.FirstOrDefault(link => link.Type == NoteLinkTargetType.Conference && conferenceIds.Contains(link.TargetId));
                if (link == null || !conferencesDict.TryGetValue(link.TargetId, out _))
                {
                    _logger.LogError("Заметка не связана с конференцией");
                    return;
                }

                if (!domainsDict.TryGetValue(note.DomainId, out var domain))
                {
                    _logger.LogError("Не найдено пространство, указанное в заметке");
                    return;
                }

                var parameters = new NoteNotificationParameters
                {
                    Note = note,
                    NotificationParameters = link.ToNotificationParameters(),
                    TimezoneOffset = notification.TimezoneOffset
                };

                var sendErrors = await SendNotification(domain, parameters);
                // Converts the embedded notification into a standalone record. It fills in the
                // identifying domain, note and target fields from the note and link, along with
                // the send outcome.
                var newNotification = notification with
                {
                    DomainId = note.DomainId,
                    NoteId = note.Id,
                    TargetType = link.Type,
                    TargetKey = link.TargetKey,
                    State = sendErrors.Length == 0 ? NoteNotifyState.Sent : NoteNotifyState.Error,
                    Errors = sendErrors.Length == 0 ? null : sendErrors,
                    ActionDate = DateTime.UtcNow
                };
                // The embedded notification is cleared before the standalone record is written.
                await RemoveNotification(note);
                await UpsertNotification(newNotification);
            }));
        }

        private async Task<IEnumerable<string>> GetUsersToNotify(string domainId, NoteNotificationParameters parameters)
        {
            // Only Conference and Recording targets have recipients. These are the registered
            // users of the conference or recording found by TargetKey in the domain. Any other
            // type, or a target that cannot be found, gives an empty list and no emails.
            switch (parameters.NotificationParameters.TargetType)
            {
                case NoteLinkTargetType.Conference:
                    var conference = await _conferencesHistoryService.GetConference(domainId, parameters.NotificationParameters.TargetKey);
                    if (conference != null)
                        return conference.GetRegisteredUserIds();
                    break;
                case NoteLinkTargetType.Recording:
                    var recording = await _recordingsService.GetByKey(domainId, parameters.NotificationParameters.TargetKey);
                    if (recording != null)
                        return recording.GetRegisteredUserIds();
                    break;
            }

            return Array.Empty<string>();
        }

        private async Task NotifyParticipant(UserDomain domain, User user, Dictionary<string, object> templateVariables)
        {
            // Every recipient gets the same named template with the same variables, addressed to
            // the user's Email.
            await _emailSender.SendTemplateMessage(domain, "talk-note-share-ru", user.Email, templateVariables);
        }

        private static Dictionary<string, object> GetTemplateVariables(User user, NoteNotificationParameters parameters, IReadOnlyCollection<UserDomainAddress> domainAddresses)
        {
            // Single throws unless exactly one of the domain's addresses is marked primary.
            var primaryDomainAddress = domainAddresses.Single(address => address.Primary);
            var url = new UriBuilder($"https://{primaryDomainAddress.Url}")
            {
                Path = $"/notes/{parameters.Note.Key}",
                Query = $"cid={parameters.NotificationParameters.TargetKey}"
            };

            var noteTemplateVariables = new NoteNotificationVariables
            {
                CreatedBy = user.GetShortName(),
                Url = url.ToString(),
                ConferenceTitle = parameters.NotificationParameters.Title
            };

            // The title is sanitized in ClearAll mode with the domain's address URLs passed to the
            // sanitizer. An empty or null title becomes null.
            noteTemplateVariables.Title = !string.IsNullOrEmpty(parameters.Note.Title)
                ? TalkHtmlSanitizer.Init(TalkHtmlSanitizeMode.ClearAll, domainAddresses.Select(da => da.Url).ToArray()).Sanitize(parameters.Note.Title)
                : null;
            // The email subject is always the sanitized title, so it is null when the note has no
            // title.
            noteTemplateVariables.Subject = noteTemplateVariables.Title;
            // The note text is converted to HTML with the domain's addresses. Empty text becomes
            // null.
            noteTemplateVariables.Text = !string.IsNullOrEmpty(parameters.Note.Text)
                ? parameters.Note.Text.PrepareAsHtml(domainAddresses)
                : null;
            return noteTemplateVariables;
        }

        /// <summary>
        /// The dependencies are all assigned once in the constructor and shared by the concurrent
        /// sends.
        /// </summary>
        private readonly IEmailSender _emailSender;
        private readonly IUsersService _usersService;
        private readonly IUserDomainsService _domainsService;
        private readonly INotesRepository _notesRepository;
        private readonly IExtendedRepository<NoteNotification> _noteNotificationsRepository;
        private readonly IRecordingsService _recordingsService;
        private readonly IConferencesHistoryService _conferencesHistoryService;
        private readonly ILogger<NoteNotificationService> _logger;
    }
}
