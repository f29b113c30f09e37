/*
 * Maps a base template id to its locale-specific variant for a domain.
 */
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Email.Abstractions.Translator
{
    public interface IEmailTemplateVersionSelector
    {
        string SelectLocaleVersion(UserDomain userDomain, string baseTemplateId);
    }
}
