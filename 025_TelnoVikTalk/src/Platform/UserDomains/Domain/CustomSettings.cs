/*
 * Domain-level custom flags, currently one flag for stream-organizer prolongation banners.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class CustomSettings
{
    public bool DisableProlongationBannersForStreamOrganizers { get; set; }
}
