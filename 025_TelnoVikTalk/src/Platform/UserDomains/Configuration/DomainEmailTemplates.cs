/*
 * Holds one string for each domain-related email, such as invitations, guest invitations,
 * subscription end and exceeded recording size. Each string selects the template to use, and every
 * entry defaults to an empty string rather than null.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Configuration;

public class DomainEmailTemplates
{
    public string CreateDomainFreeTariffTemplate { get; set; } = string.Empty;
    public string CustomSsoInvitationTemplate { get; set; } = string.Empty;
    public string EnterInvitationTemplate { get; set; } = string.Empty;
    public string RegisterInvitationTemplate { get; set; } = string.Empty;
    public string RecordingsSizeExceededTemplate { get; set; } = string.Empty;
    public string SubscriptionEndedTemplate { get; set; } = string.Empty;
    public string DomainAddressRemovedTemplate { get; set; } = string.Empty;
    public string CreateDomainWelcomeTariffTemplate { get; set; } = string.Empty;
    public string GuestEnterInvitationTemplate { get; set; } = string.Empty;
    public string GuestRegisterInvitationTemplate { get; set; } = string.Empty;
}
