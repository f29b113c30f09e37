/*
 * Publishes a recording-completed webhook event for a domain. SendReadyEvent builds the event from
 * the domain id and the recording's unique key. It hands the event to the message sender only when
 * the base class's NeedToSendEvent check allows it; the domain and webhook caches are passed to
 * that base class.
 */
using System.Threading.Tasks;

using Backyard.Messaging;

using TelnoVik.Talk.Platform.UserDomains.Domain;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Recordings.Domain;
using TelnoVik.Talk.Webhooks.Common.Events;
using TelnoVik.Talk.Webhooks.Services;

namespace TelnoVik.Talk.Recordings.Webhooks;

public class WebhooksRecordingSender : WebhooksSenderBase, IWebhooksRecordingSender
{
    public WebhooksRecordingSender(IMessageSender messageSender, IDomainsCache domainsCache, IWebhooksCache webhooksCache)
        : base(domainsCache, webhooksCache)
    {
        this.messageSender = messageSender;
    }

    public async Task SendReadyEvent(UserDomain domain, ConferenceRecording recording)
    {
        var webhookEvent = new RecordingCompletedWebhookEvent
                           {
                               DomainId = domain.Id,
                               RecordingKey = recording.UniqueKey,
                           };
        // When the check says no, nothing is published and the task completes normally.
        if (await NeedToSendEvent(webhookEvent))
            await messageSender.PublishEventAsync(webhookEvent);
    }

    private readonly IMessageSender messageSender;
}
