/*
 * Publishes an artifacts-ready webhook event for finished conferences that are not empty. Each
 * event carries the conference's domain id and key, must pass the inherited NeedToSendEvent check,
 * and only then goes to the message sender.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Backyard.Messaging;

using TelnoVik.Talk.ConferencesHistory.Entities;
using TelnoVik.Talk.Platform.UserDomains.Services;
using TelnoVik.Talk.Webhooks.Common.Events;
using TelnoVik.Talk.Webhooks.Services;

namespace TelnoVik.Talk.ConferencesHistory.Services;

public class WebhooksConferencesSender : WebhooksSenderBase, IWebhooksConferencesSender
{
    private readonly IMessageSender _messageSender;

    public WebhooksConferencesSender(
        IMessageSender messageSender,
        IDomainsCache domainsCache,
        IWebhooksCache webhooksCache
    )
        : base(domainsCache, webhooksCache)
    {
        _messageSender = messageSender;
    }

    public async Task SendWebhookEvents(List<ConferenceHistory> finishedConferences)
    {
        // Conferences are handled one at a time, each await finishing before the next begins;
        // those with IsEmpty set get no event at all.
        foreach (var conference in finishedConferences.Where(conference => !conference.IsEmpty))
        {
            var webhookEvent = new ArtifactsReadyWebhookEvent
                               {
                                   DomainId = conference.DomainId,
                                   ConferenceKey = conference.Key
                               };

            // A false result drops the event silently, with nothing published.
            if (await NeedToSendEvent(webhookEvent))
                await _messageSender.PublishEventAsync(webhookEvent);
        }
    }
}
