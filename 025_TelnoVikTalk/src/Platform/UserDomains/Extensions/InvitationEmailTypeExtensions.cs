/*
 * Translates an InvitationEmailType into two values: a metric parameter string and the matching
 * template read from a DomainEmailTemplates instance. Both methods switch over the same three enum
 * members and throw ArgumentOutOfRangeException for any other value, such as an integer cast
 * outside the defined members, so a new member must be handled in both switches.
 */
using System;

using TelnoVik.Talk.Platform.UserDomains.Configuration;
using TelnoVik.Talk.Platform.UserDomains.Domain;

namespace TelnoVik.Talk.Platform.UserDomains.Extensions
{
    public static class InvitationEmailTypeExtensions
    {
        public static string ToMetricParameter(this InvitationEmailType invitationEmailType)
        {
            switch (invitationEmailType)
            {
            case InvitationEmailType.CustomSso:
                // CustomSso maps to an empty string rather than null.
                return string.Empty;

            case InvitationEmailType.Enter:
                return "newEnter";

            case InvitationEmailType.Register:
                return "newRegister";

            default:
                throw new ArgumentOutOfRangeException(nameof(invitationEmailType), invitationEmailType, null);
            }
        }

        public static string GetInvitationTemplate(this InvitationEmailType invitationEmailType, DomainEmailTemplates domainEmailTemplates)
        {
            switch (invitationEmailType)
            {
            case InvitationEmailType.CustomSso:
                return domainEmailTemplates.CustomSsoInvitationTemplate;

            case InvitationEmailType.Enter:
                return domainEmailTemplates.EnterInvitationTemplate;

            case InvitationEmailType.Register:
                return domainEmailTemplates.RegisterInvitationTemplate;
            default:
                throw new ArgumentOutOfRangeException(nameof(invitationEmailType), invitationEmailType, null);
            }
        }
    }
}
