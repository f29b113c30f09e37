
/*
 * Options half of the broadcast feature: the enabled flag, cold-email client data and nested
 * presentation options. The default is disabled, with ColdEmailsClientData null and default
 * presentation options, so consumers must accept a null ColdEmailsClientData.
 */
namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class BroadcastFeatureOptions : FeatureOptions
    {
        public ColdEmailsClientData ColdEmailsClientData { get; set; }

        public PresentationsFeatureOptions Presentations { get; set; }

        public BroadcastFeatureOptions(
            bool enabled,
            ColdEmailsClientData coldEmailsClientData,
            PresentationsFeatureOptions presentations)
            : base(enabled)
        {
            ColdEmailsClientData = coldEmailsClientData;
            Presentations = presentations;
        }

        public static BroadcastFeatureOptions CreateDefault()
        {
            return new BroadcastFeatureOptions(false, null, PresentationsFeatureOptions.CreateDefault());
        }
    }
}
