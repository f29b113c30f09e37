/*
 * Emails a storage-space notification to a domain's users who have an email address. One redirect
 * URL is built from the domain's public address and shared by every message. Each recipient gets
 * its own message data with a 30-day resend-limit setting keyed by domain, user and template. All
 * messages are then sent at once, and a failure is logged instead of being passed to the caller.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Email.Abstractions;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Platform.Users.Domain;
using TelnoVik.Talk.Platform.Users.Extensions;
using TelnoVik.Talk.Recordings.Notifications;

namespace TelnoVik.Talk.Recordings.Services;

public class RecordingsNotificationService : IRecordingsNotificationService
{
    public RecordingsNotificationService(IUserDomainsService userDomainsService, IEmailSender emailSender, ILogger<RecordingsNotificationService> logger)
    {
        _userDomainsService = userDomainsService;
        _emailSender        = emailSender;
        _logger             = logger;
    }

    public async Task SendStorageSpaceNotification(UserDomain domain, IReadOnlyCollection<User> usersForNotification, RecordingsStorageNotification notification)
    {
        // The filtered users are materialized so that Any and the later Select do not enumerate
        // the source twice; with no recipients the method returns before the domain address is
        // resolved.
        usersForNotification = usersForNotification.OnlyWithEmail().ToList();
        if (!usersForNotification.Any())
            return;
        // The URL depends only on the domain, so it is built once rather than per user.
        var kStoreUrl = await BuildKStoreUrl(domain);

        // This projection is lazy and is only enumerated inside SendMessages; the resend-limit key
        // combines domain id, user id and template id over a 30-day window.
        var messages = usersForNotification
                       .Select(
                           u => new MessageData(
                               u.Email,
                               new Dictionary<string, object> {{"KStoreUrl", kStoreUrl}},
                               new UserEmailResendLimitSettings(TimeSpan.FromDays(30), [domain.Id, u.Id, notification.EmailTemplateId]))
                       );
        await SendMessages(domain, messages, notification.EmailTemplateId);
    }

    private async Task SendMessages(UserDomain domain, IEnumerable<MessageData> messages, string template)
    {
        // ToList starts every send before anything is awaited, so the messages go out concurrently
        // rather than one after another.
        var mailingTasks = messages
                           .Select(
                               message => _emailSender.SendTemplateMessage(
                                   domain,
                                   template,
                                   message.RecipientEmail,
                                   message.TemplateVariables,
                                   null,
                                   message.LimitSettings
                               )
                           )
                           .ToList();
        try
        {
            // WhenAll waits for every send and then rethrows only the first failure, so at most
            // one error is logged per call.
            await Task.WhenAll(mailingTasks);
        }
        catch (Exception e)
        {
            // The exception is swallowed after logging, so the caller's await completes normally
            // even when some messages were not sent.
            _logger.LogError(e, "Ошибка отправки почтового уведомления с шаблоном {template} для пространства {domainId}", template, domain.Id);
        }
    }

    private async Task<string> BuildKStoreUrl(UserDomain domain)
    {
        var result = await _userDomainsService.EnsurePublicDomainAddress(domain);
        // The Url of the ensured public address is inserted as the host of the fixed redirect
        // template.
        return string.Format(KStoreUrlTemplate, result.Url);
    }

    private const string KStoreUrlTemplate = "https://{0}/redirect/kstore?product=vcs&scenario=talk_upgrade";

    private readonly IUserDomainsService                          _userDomainsService;
    private readonly IEmailSender                                 _emailSender;
    private readonly ILogger<RecordingsNotificationService> _logger;

    private record MessageData(string RecipientEmail, Dictionary<string, object> TemplateVariables, UserEmailResendLimitSettings? LimitSettings = null);
}
