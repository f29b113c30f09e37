/*
 * Contract for sending a templated email to one recipient, with optional reply-to address,
 * attachments and per-user resend limiting.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Email.Abstractions
{
    public interface IEmailSender
    {
        /// <summary>
        /// Отправка email-а не попадает в лимиты
        /// </summary>
        Task SendImportantTemplateMessage(UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables);

        /// <summary>
        /// Passing null limitSettings means no per-user resend limit is checked by EmailSenderBase.
        /// </summary>
        Task SendTemplateMessage(UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables, string? replyTo = null, UserEmailResendLimitSettings? limitSettings = null);

        Task SendTemplateMessage(UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables, MessageContent[] contents, UserEmailResendLimitSettings? limitSettings = null);
    }
}
