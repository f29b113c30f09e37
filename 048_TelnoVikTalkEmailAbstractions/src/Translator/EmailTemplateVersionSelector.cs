/*
 * Picks the international variant of a template id for international domains, leaving ids
 * unchanged on-prem or for non-international domains.
 */
using TelnoVik.Talk.Common.Configuration;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Email.Abstractions.Translator
{
    public class EmailTemplateVersionSelector : IEmailTemplateVersionSelector
    {
        public string SelectLocaleVersion(UserDomain userDomain, string baseTemplateId)
        {
            if (EnvironmentSettings.IsOnPrem())
                return baseTemplateId;

            if (!userDomain.IsInternational)
                return baseTemplateId;
            // Strips a trailing "-ru" before appending the postfix: "welcome-ru" becomes
            // "welcome-intl-en", and "welcome" also becomes "welcome-intl-en".
            return (baseTemplateId.EndsWith("-ru") ? baseTemplateId[..^3] : baseTemplateId) + InternationalPostfix;
        }

        public static readonly string InternationalPostfix = "-intl-en";
    }
}
