/*
 * Response that holds the list of external integrations. It is marked obsolete, pointing callers
 * to the CerberusV2_2 module.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Portal.DataModel.CerberusV2
{
    [PublicAPI, System.Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class GetIntegrationsResponse
    {
        public List<ExternalIntegration> Integrations { get; set; }
    }
}
