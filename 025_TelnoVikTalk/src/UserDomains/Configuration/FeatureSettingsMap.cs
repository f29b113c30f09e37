/*
 * Sets up FeatureSettings as a polymorphic MongoDB base. The discriminator is always written, and
 * eight feature-specific subclasses, from kiosk to transcribing, are registered as known types so
 * that stored settings are read back as their concrete class.
 */
using Backyard.Data.MongoDb;
using TelnoVik.Talk.UserDomains.Domain;

namespace TelnoVik.Talk.UserDomains.Configuration;

internal class FeatureSettingsMap : MongoClassMap<FeatureSettings>
{
    public FeatureSettingsMap()
    {
        SetDiscriminatorIsRequired(true);
        AddKnownType(typeof(KioskFeatureSettings));
        AddKnownType(typeof(CalendarFeatureSettings));
        AddKnownType(typeof(SipFeatureSettings));
        AddKnownType(typeof(RecordingsFeatureSettings));
        AddKnownType(typeof(ConferencingFeatureSettings));
        AddKnownType(typeof(ServiceMenuFeatureSettings));
        AddKnownType(typeof(RoutingFeatureSettings));
        AddKnownType(typeof(TranscribingFeatureSettings));
    }
}
