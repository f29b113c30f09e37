/*
 * Carries a service name and an external target id for deleting an integration; the constructor is
 * public, properties are get-only, and the type is marked obsolete.
 */
using System;
using Vostok.Logging.Abstractions;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class DeleteIntegrationRequest : IServiceNameRequest
    {
        public DeleteIntegrationRequest(string service, IExternalTargetId externalTarget)
        {
            Service = service;
            ExternalTarget = externalTarget;
        }

        public IExternalTargetId ExternalTarget { get; }

        public string Service { get; }
    }
}
