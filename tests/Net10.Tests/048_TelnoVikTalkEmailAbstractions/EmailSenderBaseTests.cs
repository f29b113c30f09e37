/*
 * Drives EmailSenderBase through a subclass whose two send hooks only record the template id, so
 * the test sees which sends the base class lets through and under which template. The assertion
 * shows four things: a repeat with the same limit key inside its interval is dropped, a different
 * key goes out, an important send skips the limit, and a template for an international domain is
 * swapped for another id.
 */
using Microsoft.Extensions.Logging.Abstractions;
using TelnoVik.Talk.Email.Abstractions;
using TelnoVik.Talk.Limiter;
using TelnoVik.Talk.Platform.UserDomains.Domain;
using Xunit;

namespace Tests.TelnoVikTalkEmailAbstractions;

public class EmailSenderBaseTests
{
    private class RecordingEmailSender(IRateLimiterServiceBuilder limiterBuilder) : EmailSenderBase(limiterBuilder, NullLogger.Instance)
    {
        public List<string> Sent { get; } = new();

        protected override Task SendTemplateMessageInternal(UserDomain domain, bool checkDomainLimits, string templateId, string recipient, Dictionary<string, object> templateVariables, string replyTo = null)
        {
            Sent.Add(templateId);
            return Task.CompletedTask;
        }

        protected override Task SendTemplateMessageInternal(UserDomain domain, string templateId, string recipient, Dictionary<string, object> templateVariables, MessageContent[] contents)
        {
            Sent.Add(templateId);
            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task A_resend_within_the_interval_is_dropped_while_important_mail_and_other_keys_go_out()
    {
        var sender = new RecordingEmailSender(new RateLimiterServiceBuilder());
        var vars = new Dictionary<string, object>();
        var international = new UserDomain { IsInternational = true };

        // For the international domain this first send goes out as invite-intl-en instead of
        // invite-ru; the identical second send, with the same key user-1 inside five minutes, is
        // not recorded.
        await sender.SendTemplateMessage(international, "invite-ru", "a@example.com", vars, limitSettings: new(TimeSpan.FromMinutes(5), "user-1"));
        await sender.SendTemplateMessage(international, "invite-ru", "a@example.com", vars, limitSettings: new(TimeSpan.FromMinutes(5), "user-1"));
        await sender.SendTemplateMessage(null, "invite", "b@example.com", vars, limitSettings: new(TimeSpan.FromMinutes(5), "user-2"));
        await sender.SendImportantTemplateMessage(null, "invite", "a@example.com", vars);

        Assert.Equal(new[] { "invite-intl-en", "invite", "invite" }, sender.Sent);
    }
}
