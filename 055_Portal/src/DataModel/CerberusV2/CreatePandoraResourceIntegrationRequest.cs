/*
 * Builds an obsolete request naming a service, a Cerberus target, owner ids, owner role ids,
 * allowed operations and allowed operations groups. Create fixes service and target, the Add and
 * Allow methods merge values into four sets, and Build turns each set into a fresh list for the
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vostok.Logging.Abstractions;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class CreatePandoraResourceIntegrationRequest: IServiceNameRequest
    {
        /// <summary>
        /// The attribute lets Newtonsoft use this internal constructor when deserializing.
        /// </summary>
        [JsonConstructor]
        internal CreatePandoraResourceIntegrationRequest(string service, CerberusObjectId cerberusTarget, List<Guid> ownersIds, List<Guid> ownersPandoraRoleIds, List<string> allowedOperations, List<string> allowedOperationsGroups)
        {
            Service = service;
            OwnersIds = ownersIds;
            OwnersPandoraRoleIds = ownersPandoraRoleIds;
            AllowedOperations = allowedOperations;
            AllowedOperationsGroups = allowedOperationsGroups;
            CerberusTarget = cerberusTarget;
        }

        public string Service { get; }
        
        public List<Guid> OwnersIds { get; }

        public List<Guid> OwnersPandoraRoleIds { get; }

        public List<string> AllowedOperations { get; }

        public List<string> AllowedOperationsGroups { get; }
        
        public CerberusObjectId CerberusTarget { get; }

        public static CreatePandoraResourceIntegrationRequestBuilder Create(string service, CerberusObjectId cerberusTarget)
        {
            return new CreatePandoraResourceIntegrationRequestBuilder(service, cerberusTarget);
        }
    }

    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class CreatePandoraResourceIntegrationRequestBuilder
    {
        private readonly string service;
        private readonly CerberusObjectId cerberusObjectId;
        /// <summary>
        /// Sets, so a value added twice is stored once: AddOwners(a, b) then AddOwners(b) leaves
        /// {a, b}.
        /// </summary>
        private readonly HashSet<string> allowedOperations;
        private readonly HashSet<string> allowedOperationsGroups;
        private readonly HashSet<Guid> ownersIds;
        private readonly HashSet<Guid> ownersPandoraRoleIds;

        internal CreatePandoraResourceIntegrationRequestBuilder(string service, CerberusObjectId cerberusObjectId)
        {
            this.service = service;
            this.cerberusObjectId = cerberusObjectId;
            ownersIds = new HashSet<Guid>();
            ownersPandoraRoleIds = new HashSet<Guid>();
            allowedOperations = new HashSet<string>();
            allowedOperationsGroups = new HashSet<string>();
        }

        /// <summary>
        /// A null array, as from AddOwners(null), is skipped instead of reaching UnionWith, which
        /// would throw ArgumentNullException.
        /// </summary>
        public CreatePandoraResourceIntegrationRequestBuilder AddOwners(params Guid[] ownersIds)
        {
            if (ownersIds != null)
            {
                this.ownersIds.UnionWith(ownersIds);
            }

            return this;
        }

        /// <summary>
        /// Same merge and null skip as AddOwners, for the owner role ids.
        /// </summary>
        public CreatePandoraResourceIntegrationRequestBuilder AddOwnerPandoraRolesIds(params Guid[] ownersPandoraRoleIds)
        {
            if (ownersPandoraRoleIds != null)
            {
                this.ownersPandoraRoleIds.UnionWith(ownersPandoraRoleIds);
            }

            return this;
        }
        
        /// <summary>
        /// Merges group names into the allowed groups; a null array is ignored.
        /// </summary>
        public CreatePandoraResourceIntegrationRequestBuilder AllowOperationsGroups(params string[] operationGroups)
        {
            if (operationGroups != null)
            {
                allowedOperationsGroups.UnionWith(operationGroups);
            }

            return this;
        }
        
        /// <summary>
        /// Merges operation names into the allowed operations; a null array is ignored.
        /// </summary>
        public CreatePandoraResourceIntegrationRequestBuilder AllowOperations(params string[] operations)
        {
            if (operations != null)
            {
                allowedOperations.UnionWith(operations);
            }

            return this;
        }

        public CreatePandoraResourceIntegrationRequest Build()
        {
            // Each set becomes a new list, so the builder can keep changing without touching this
            // request; list order is set enumeration order. The id lists and the name lists share
            // types, so swapping positional arguments here would still compile.
            return new CreatePandoraResourceIntegrationRequest(service, cerberusObjectId, ownersIds.ToList(),
                ownersPandoraRoleIds.ToList(), allowedOperations.ToList(), allowedOperationsGroups.ToList());
        }
    }
}
