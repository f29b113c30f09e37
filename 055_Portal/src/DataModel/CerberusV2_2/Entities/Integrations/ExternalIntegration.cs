/*
 * Pairs an external target with the target it is linked to as one integration; both are set once
 * in the constructor and never change.
 */
namespace Portal.DataModel.CerberusV2_2.Entities.Integrations
{
    using CerberusTarget;
    using ExternalTarget;

    public class ExternalIntegration
    {
        public ExternalIntegration(IExternalTarget externalTarget, ICerberusTarget cerberusTarget)
        {
            ExternalTarget = externalTarget;
            CerberusTarget = cerberusTarget;
        }

        public IExternalTarget ExternalTarget { get; }

        public ICerberusTarget CerberusTarget { get; }
    }
}
