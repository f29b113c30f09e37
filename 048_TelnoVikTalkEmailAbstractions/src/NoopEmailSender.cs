/*
 * Email sender that discards every message; used where sending should be disabled, such as through
 * NoopEmailResolver.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Email.Abstractions
{
    public class NoopEmailSender : IEmailSender
    {
        /// <summary>
        /// Returns a completed task without touching any argument, so no validation, limiting or
        /// template translation happens.
        /// </summary>
        public Task SendImportantTemplateMessage(UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables)
        {
            return Task.CompletedTask;
        }

        public Task SendTemplateMessage(UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables, string? replyTo = null, UserEmailResendLimitSettings? limitSettings = null)
        {
            return Task.CompletedTask;
        }

        public Task SendTemplateMessage(UserDomain? domain, string templateId, string recipient, Dictionary<string, object> templateVariables, MessageContent[] contents, UserEmailResendLimitSettings? limitSettings = null)
        {
            return Task.CompletedTask;
        }
    }
}
