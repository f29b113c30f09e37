/*
 * Builds a create-integration request whose target is a set of role names. Roles can come from the
 * constructor and from any number of AddRoles calls, and repeats are dropped.
 */
namespace Portal.DataModel.CerberusV2_2.Requests.Integrations.Create
{
    using System.Collections.Generic;
    using System.Linq;
    using Portal.DataModel.CerberusV2_2.Entities.Integrations.CerberusTarget;

    public class CreatePandoraResourceIntegrationForRolesRequestBuilder : 
        CreatePandoraResourceIntegrationRequestBuilder<CreatePandoraResourceIntegrationForRolesRequestBuilder>
    {
        private readonly HashSet<string> roles;

        public CreatePandoraResourceIntegrationForRolesRequestBuilder(string service, IEnumerable<string> roles) :
            base(service)
        {
            // A null roles sequence starts the builder with no roles instead of making the HashSet
            // constructor throw.
            this.roles = new HashSet<string>(roles ?? Enumerable.Empty<string>());
        }

        public CreatePandoraResourceIntegrationForRolesRequestBuilder AddRoles(
            params string[] roles)
        {
            if (roles != null)
                this.roles.UnionWith(roles);

            return this;
        }

        public CreatePandoraResourceIntegrationForRolesRequestBuilder AddRoles(
            IEnumerable<string> roles)
        {
            if (roles != null)
                this.roles.UnionWith(roles);

            return this;
        }

        protected override ICerberusTarget CreateCerberusTarget()
        {
            // CerberusTargetRoles sorts the names into its own list, so the built target does not
            // follow later changes to this set.
            return new CerberusTargetRoles(roles);
        }
    }
}
