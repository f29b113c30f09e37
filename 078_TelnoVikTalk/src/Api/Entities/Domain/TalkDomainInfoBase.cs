/*
 * Describes a domain's settings: friendly name and title, main origin with its redirect rule, and
 * profile-editing and email-access flags. It also holds optional tariff and demo-tariff expiry
 * dates, an avatar pack name, and root, corporate and test markers.
 */
namespace TelnoVik.Talk.Api.Entities.Domain;

public class TalkDomainInfoBase
{
    public string? FriendlyName { get; init; }
    public string? MainOrigin { get; set; }
    public bool RedirectOnlyConferenceToMainOrigin { get; set; }

    public string? Title { get; init; }

    public bool EditableUserProfile { get; set; }
    public bool AccessByEmail { get; set; }

    public DateTime? TariffValidUntil { get; set; }

    public DateTime? DemoTariffValidUntil { get; set; }

    public string? AvatarPackName { get; set; }

    public bool IsRoot { get; set; }

    public bool IsCorp { get; set; }

    public bool IsTestDomain { get; set; }
}
