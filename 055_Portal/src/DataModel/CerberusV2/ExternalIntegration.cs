/*
 * Immutable pair linking an external target to a Cerberus target id; both are set once in the
 * constructor, and either may be null.
 */
using System;

namespace Portal.DataModel.CerberusV2
{
    /// <summary>
    /// Используйте модуль Portal.DataModel.CerberusV2_2
    /// </summary>
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class ExternalIntegration
    {
        public ExternalIntegration(IExternalTarget externalTarget, ICerberusTargetId cerberusTarget)
        {
            ExternalTarget = externalTarget;
            CerberusTarget = cerberusTarget;
        }

        public IExternalTarget ExternalTarget { get; }
        public ICerberusTargetId CerberusTarget { get; }
    }
}
