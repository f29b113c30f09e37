/*
 * Wraps each IEmailSender send in a try/catch, so any exception is logged as a warning with the
 * recipient and is never rethrown. The returned task completes normally even when sending failed,
 * which lets callers fire notifications without their own error handling.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Email.Abstractions
{
    public static class EmailSenderExtensions
    {
        /// <summary>
        /// The important variant has no limit settings to forward; only exceptions are caught here.
        /// </summary>
        public static async Task SafeSendImportantTemplateMessageAsync(this IEmailSender sender, ILogger logger, UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables)
        {
            try
            {
                await sender.SendImportantTemplateMessage(domain, templateId, recipient, templateVariables);
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, "Ошибка при отправке письма на '{recipient}'", recipient);
            }
        }

        /// <summary>
        /// Forwards replyTo and limitSettings unchanged. A send dropped by the user limit returns
        /// without an exception, so nothing is logged here for it.
        /// </summary>
        public static async Task SafeSendTemplateMessageAsync(this IEmailSender sender, ILogger logger, UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables, string? replyTo = null, UserEmailResendLimitSettings? limitSettings = null)
        {
            try
            {
                await sender.SendTemplateMessage(domain, templateId, recipient, templateVariables, replyTo, limitSettings);
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, "Ошибка при отправке письма на '{recipient}'", recipient);
            }
        }

        /// <summary>
        /// Calls the contents overload without limitSettings, so no per-user resend limit applies
        /// on this path.
        /// </summary>
        public static async Task SafeSendTemplateMessageAsync(this IEmailSender sender, ILogger logger, UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables, MessageContent[] contents)
        {
            try
            {
                await sender.SendTemplateMessage(domain, templateId, recipient, templateVariables, contents);
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, "Ошибка при отправке письма на {recipient}", recipient);
            }
        }
    }
}
