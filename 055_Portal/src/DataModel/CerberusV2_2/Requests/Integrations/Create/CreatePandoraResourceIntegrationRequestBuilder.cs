/*
 * Base builder for create-integration requests that gathers the service and owner ids and leaves
 * the target to subclasses. Each Add method merges into a set and returns the builder typed as the
 * subclass, so calls can chain across base and subclass methods. Build asks the subclass for its
 * target and copies the owner sets into a new request.
 */
namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.Create
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget;

    /// <summary>
    /// Subclasses must pass themselves as TBuilder; otherwise the (TBuilder) casts in the Add
    /// methods throw InvalidCastException.
    /// </summary>
    public abstract class CreatePandoraResourceIntegrationRequestBuilder<TBuilder>
        where TBuilder : CreatePandoraResourceIntegrationRequestBuilder<TBuilder>
    {
        private readonly string service;
        private readonly HashSet<Guid> ownersIds = new HashSet<Guid>();
        private readonly HashSet<Guid> ownersPandoraRoleIds = new HashSet<Guid>();

        protected CreatePandoraResourceIntegrationRequestBuilder(string service)
        {
            this.service = service;
        }

        public TBuilder AddOwners(params Guid[] ownersIds)
        {
            if (ownersIds != null)
                this.ownersIds.UnionWith(ownersIds);

            return (TBuilder) this;
        }

        public TBuilder AddOwners(IEnumerable<Guid> ownersIds)
        {
            if (ownersIds != null)
                this.ownersIds.UnionWith(ownersIds);

            return (TBuilder) this;
        }

        public TBuilder AddOwnersPandoraRoles(params Guid[] ownersPandoraRoleIds)
        {
            if (ownersPandoraRoleIds != null)
                this.ownersPandoraRoleIds.UnionWith(ownersPandoraRoleIds);

            return (TBuilder) this;
        }

        public TBuilder AddOwnersPandoraRoles(IEnumerable<Guid> ownersPandoraRoleIds)
        {
            if (ownersPandoraRoleIds != null)
                this.ownersPandoraRoleIds.UnionWith(ownersPandoraRoleIds);

            return (TBuilder) this;
        }

        protected abstract ICerberusTarget CreateCerberusTarget();

        public CreatePandoraResourceIntegrationRequest Build()
        {
            ICerberusTarget cerberusTarget = CreateCerberusTarget();
            // The target is built first and the owner sets are then copied, so each Build returns
            // a request that later Add calls do not change.
            return new CreatePandoraResourceIntegrationRequest(service, cerberusTarget, ownersIds.ToList(), ownersPandoraRoleIds.ToList());
        }
    }
}
