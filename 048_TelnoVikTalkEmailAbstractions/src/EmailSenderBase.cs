/*
 * Base class for email senders that applies per-user resend limiting and locale template selection
 * before handing off to the subclass transport. Each limited send first checks the optional
 * UserEmailResendLimitSettings through a limiter obtained from the injected builder. When the
 * limit is hit, it logs a warning and returns without sending. Otherwise it maps the template id
 * through EmailTemplateVersionSelector when a domain is given, then calls one of two abstract
 * SendTemplateMessageInternal overloads. Important messages skip the user-limit check entirely.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Email.Abstractions.Translator;
using TelnoVik.Talk.Limiter;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Email.Abstractions
{
    public abstract class EmailSenderBase : IEmailSender
    {
        protected EmailSenderBase(IRateLimiterServiceBuilder limiterBuilder, ILogger logger)
        {
            LimiterBuilder = limiterBuilder;
            _logger = logger;
        }

        /// <summary>
        /// Skips the per-user limit and passes checkDomainLimits as false, so a subclass can also
        /// exempt it from domain limits.
        /// </summary>
        public async Task SendImportantTemplateMessage(UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables)
        {
            var templateIdForTranslating = TranslateTemplate(domain, templateId);

            await SendTemplateMessageInternal(domain, false, templateIdForTranslating, recipient, templateVariables, null);
        }

        /// <summary>
        /// Passes checkDomainLimits as true. A send dropped by the limit returns normally without
        /// throwing, so callers cannot tell it was skipped.
        /// </summary>
        public async Task SendTemplateMessage(UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables, string? replyTo = null, UserEmailResendLimitSettings? limitSettings = null)
        {
            if (await CheckUserLimitExceeded(limitSettings))
            {
                LogUserLimitExceeded(templateId, recipient);
                return;
            }

            var templateIdForTranslating = TranslateTemplate(domain, templateId);

            await SendTemplateMessageInternal(domain, true, templateIdForTranslating, recipient, templateVariables, replyTo);
        }

        /// <summary>
        /// This overload carries no domain-limit flag, so whether domain limits apply is left
        /// entirely to the subclass.
        /// </summary>
        public async Task SendTemplateMessage(UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables, MessageContent[] contents, UserEmailResendLimitSettings? limitSettings = null)
        {
            if (await CheckUserLimitExceeded(limitSettings))
            {
                LogUserLimitExceeded(templateId, recipient);
                return;
            }

            var templateIdForTranslating = TranslateTemplate(domain, templateId);

            await SendTemplateMessageInternal(domain, templateIdForTranslating, recipient, templateVariables, contents);
        }

        /// <summary>
        /// Null settings mean no limit. Otherwise one AddTry is recorded against all of the
        /// settings' keys under a fixed limiter key, passing 1 and the settings' interval, and a
        /// negative result counts as exceeded.
        /// </summary>
        private async Task<bool> CheckUserLimitExceeded(UserEmailResendLimitSettings? limitSettings)
        {
            if (limitSettings is null)
            {
                return false;
            }

            var rateLimiter = LimiterBuilder.GetLimiterService("user-email-notification-limit-key", 1, limitSettings.Interval, "default");
            var rateLimiterResult = await rateLimiter.AddTry(limitSettings.Keys);
            return rateLimiterResult < 0;
        }

        /// <summary>
        /// Logs the untranslated template id, because it runs before TranslateTemplate.
        /// </summary>
        private void LogUserLimitExceeded(string templateId, string recipient)
        {
            _logger.LogWarning(
                "Превышен лимит отсылаемых писем для получателя. Письмо {emailTemplateId} не отослано на адрес {email}",
                templateId, recipient);
        }

        /// <summary>
        /// Without a domain the id is used as is; with one, the selector may substitute a locale
        /// variant.
        /// </summary>
        private string TranslateTemplate(UserDomain? domain, string templateId)
        {
            return domain != null
                       ? _emailTemplateVersionSelector.SelectLocaleVersion(domain, templateId)
                       : templateId;
        }

        protected readonly IRateLimiterServiceBuilder LimiterBuilder;
        protected abstract Task SendTemplateMessageInternal(UserDomain? domain, bool checkDomainLimits, string templateId, string recipient, Dictionary<string, object> templateVariables, string? replyTo = null);

        protected abstract Task SendTemplateMessageInternal(UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables, MessageContent[] contents);

        private readonly ILogger _logger;

        /// <summary>
        /// Built inline rather than injected, so each sender instance has its own selector and it
        /// cannot be replaced through the constructor.
        /// </summary>
        private readonly IEmailTemplateVersionSelector _emailTemplateVersionSelector = new EmailTemplateVersionSelector();
    }
}
