/*
 * Settings object holding seven email template strings, one for each domain event such as
 * creation, invitation, recordings size exceeded or subscription end. Each defaults to an empty
 * string rather than null.
 */
namespace TelnoVik.Talk.UserDomains.Configuration;

public class DomainEmailTemplates
{
    public string CreateDomainTemplate { get; set; } = string.Empty;
    public string CreateDomainFreeTariffTemplate { get; set; } = string.Empty;
    public string NotifyToRemoveDomainTemplate { get; set; } = string.Empty;
    public string InvitationTemplate { get; set; } = string.Empty;
    public string RecordingsSizeExceededTemplate { get; set; } = string.Empty;
    public string SubscriptionEndedTemplate { get; set; } = string.Empty;
    public string DomainAddressRemovedTemplate { get; set; } = string.Empty;
}
