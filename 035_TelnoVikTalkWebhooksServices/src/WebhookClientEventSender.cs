/*
 * Delivers one webhook event by HTTP POST to the webhook's own URL and reports the outcome as a
 * bool. Send first checks that the URL is absolute. It then builds an anonymous client
 * configuration with a 5-second timeout and the webhook's SSL-ignore flag. Next it decrypts the
 * stored custom headers with the configured key and posts the event. A bad URL, a missing key, an
 * unsuccessful result and any exception raised inside the try block all end in false rather than
 * an exception.
 */
using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Client.Common.Configuration;
using TelnoVik.Talk.Common;
using TelnoVik.Talk.Webhooks.Common;
using TelnoVik.Talk.Webhooks.Common.Events;
using TelnoVik.Talk.Webhooks.Configuration;
using TelnoVik.Talk.Webhooks.Models;

namespace TelnoVik.Talk.Webhooks.Services;

public class WebhookClientEventSender : IWebhookClientEventSender
{
    public WebhookClientEventSender(IApiSenderFactory apiSenderFactory,
                                    WebhookIntegrationConfiguration configuration,
                                    ILogger<WebhookClientEventSender> logger)
    {
        this.apiSenderFactory = apiSenderFactory;
        this.configuration    = configuration;
        this.logger           = logger;
    }

    public async Task<bool> Send(Webhook webhook, WebhookEventBase webhookEventBase)
    {
        // The sender is obtained before URL validation, so one is created even when the URL is
        // rejected.
        var talkApiSender = apiSenderFactory.Create();
        // A URL without a scheme, such as "host/hook", is not absolute and is rejected before
        // anything is sent.
        if (!Uri.TryCreate(webhook.Url, UriKind.Absolute, out var webhookUri))
        {
            logger.LogError("Не отправили событие по webhook в домене {WebhookDomainId}. Некорректный URL-сервера: {WebhookUrl}",
                            webhook.DomainId,
                            webhook.Url);
            return false;
        }

        var talkApiClientConfiguration = new TalkApiClientConfiguration(webhookUri,
                                                                        null,
                                                                        AuthTokenType.Anonymous,
                                                                        TimeSpan.FromSeconds(5),
                                                                        webhook.IgnoreSslCertificateErrors
            );

        try
        {
            // Without the key no header can be decrypted, so the send is abandoned.
            var key = configuration.EncryptionHeadersKey;

            if (string.IsNullOrEmpty(key))
            {
                logger.LogError("Не смогли отправить событие по webhook в домене {WebhookDomainId}. Не задан ключ шифрования заголовков", webhook.DomainId);
                return false;
            }

            // When CustomHeaders is null, headers is null and the post goes out without custom
            // headers; ToArray forces decryption here, inside the try.
            var clientCustomeHeaders = webhook.CustomHeaders
                                              ?.Select(header => (
                                                                     header.Key,
                                                                     HidingSecrete.DecryptStringFromBytes(key, header.Value)))
                                              .ToArray();
            // An empty path posts straight to the webhook URL.
            var result = await talkApiSender.Post(talkApiClientConfiguration,
                                                  string.Empty,
                                                  // Sent as object so the event's own fields are serialized, not only the base ones.
                                                  (object)webhookEventBase,
                                                  headers: clientCustomeHeaders
                );

            // A non-successful result returns false without any log entry.
            return result.IsSuccessful;
        }
        catch (Exception mainException)
        {
            logger.LogError(mainException, "Ошибка при отправке события по Webhook");
            return false;
        }
    }

    private readonly IApiSenderFactory                 apiSenderFactory;
    private readonly WebhookIntegrationConfiguration   configuration;
    private readonly ILogger<WebhookClientEventSender> logger;
}
