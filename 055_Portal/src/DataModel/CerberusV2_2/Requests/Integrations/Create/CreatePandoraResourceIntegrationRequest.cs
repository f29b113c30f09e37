/*
 * Holds a request to create an integration: the service name, the target to link, and the owner
 * ids and owner role ids. The static methods are the entry points and return builders. Callers add
 * owners and other details on the builder, then call Build, which reaches the internal
 * constructor.
 */
namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.Create
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Portal.DataModel.CerberusV2;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget;

    public class CreatePandoraResourceIntegrationRequest : IServiceNameRequest
    {
        /// <summary>
        /// Newtonsoft.Json also uses this constructor when deserializing; nothing here replaces a
        /// null list with an empty one.
        /// </summary>
        [JsonConstructor]
        internal CreatePandoraResourceIntegrationRequest(string service, ICerberusTarget cerberusTarget,
            IReadOnlyList<Guid> ownersIds, IReadOnlyList<Guid> ownersPandoraRoleIds)
        {
            Service = service;
            CerberusTarget = cerberusTarget;
            OwnersIds = ownersIds;
            OwnersPandoraRoleIds = ownersPandoraRoleIds;
        }

        public string Service { get; }

        public ICerberusTarget CerberusTarget { get; }

        public IReadOnlyList<Guid> OwnersIds { get; }

        public IReadOnlyList<Guid> OwnersPandoraRoleIds { get; }

        public static CreatePandoraResourceIntegrationForObjectRequestBuilder CreateForObject(string service,
            CerberusV2.Object @object)
        {
            return new CreatePandoraResourceIntegrationForObjectRequestBuilder(service, @object);
        }

        /// <summary>
        /// The params overload lets roles be listed inline, as in CreateForRoles(service, "a",
        /// "b"); the builder treats a null sequence as no roles.
        /// </summary>
        public static CreatePandoraResourceIntegrationForRolesRequestBuilder CreateForRoles(string service,
            params string[] roles)
        {
            return new CreatePandoraResourceIntegrationForRolesRequestBuilder(service, roles);
        }

        public static CreatePandoraResourceIntegrationForRolesRequestBuilder CreateForRoles(string service,
            IEnumerable<string> roles)
        {
            return new CreatePandoraResourceIntegrationForRolesRequestBuilder(service, roles);
        }
    }
}
