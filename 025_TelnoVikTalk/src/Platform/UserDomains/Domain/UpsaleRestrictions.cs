/*
 * Holds one flag, false by default, that disables messenger upsale requests.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class UpsaleRestrictions
    {
        public bool MessengerUpsaleRequestsDisabled { get; set; }
    }
}
