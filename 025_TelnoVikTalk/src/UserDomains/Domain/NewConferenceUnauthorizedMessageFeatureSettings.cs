/*
 * A separate feature-settings type that keeps FeatureSettings behaviour and adds no state.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class NewConferenceUnauthorizedMessageFeatureSettings : FeatureSettings
    {
    }
}
