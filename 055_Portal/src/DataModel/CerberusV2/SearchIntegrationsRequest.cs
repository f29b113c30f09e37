/*
 * Carries the parameters of an obsolete integration search: the service name, a Cerberus target id
 * and the external target type, each set once by the public constructor.
 */
using System;
using Vostok.Logging.Abstractions;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class SearchIntegrationsRequest : IServiceNameRequest, ICerberusTargetRequest, IExternalTargetRequest
    {
        public SearchIntegrationsRequest(string service, ICerberusTargetId cerberusObjectId, ExternalTargetType externalTargetType)
        {
            // The cerberusObjectId parameter becomes the CerberusTarget property.
            CerberusTarget = cerberusObjectId;
            ExternalTargetType = externalTargetType;
            Service = service;
        }

        public string Service { get; }

        public ICerberusTargetId CerberusTarget { get; }

        public ExternalTargetType ExternalTargetType { get; }
    }
}
