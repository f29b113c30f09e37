/*
 * Builds an obsolete request that sets allowed and denied operations and operations groups on a
 * resource identified by PandoraResourceId in a service. Create fixes service and id, four methods
 * merge names into separate sets, and Build copies the sets into a PandoraPermissionsUpdate inside
 * the request.
 */
using System;
using System.Linq;
using Vostok.Logging.Abstractions;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class SetPandoraResourceOperationsRequest : IServiceNameRequest
    {
        internal SetPandoraResourceOperationsRequest(
            string service,
            PandoraResourceId id,
            PandoraPermissionsUpdate update)
        {
            Service = service;
            Id = id;
            Update = update;
        }

        public PandoraResourceId Id { get; }

        public string Service { get; }

        public PandoraPermissionsUpdate Update { get; }

        public static SetPandoraResourceOperationsRequestBuilder Create(string service, PandoraResourceId id)
        {
            return new SetPandoraResourceOperationsRequestBuilder(service, id);
        }
    }

    [Obsolete("Используйте модуль Portal.DataModel.CerberusV2_2")]
    public class SetPandoraResourceOperationsRequestBuilder
    {
        private readonly string service;
        private readonly PandoraResourceId id;
        /// <summary>
        /// Separate sets, so repeated names collapse, and a name may sit in both an allowed and a
        /// denied set since nothing here reconciles them.
        /// </summary>
        private readonly System.Collections.Generic.HashSet<string> allowedOperations;
        private readonly System.Collections.Generic.HashSet<string> deniedOperations;
        private readonly System.Collections.Generic.HashSet<string> allowedOperationsGroups;
        private readonly System.Collections.Generic.HashSet<string> deniedOperationsGroups;

        internal SetPandoraResourceOperationsRequestBuilder(string service, PandoraResourceId id)
        {
            this.service = service;
            this.id = id;
            allowedOperations = new System.Collections.Generic.HashSet<string>();
            deniedOperations = new System.Collections.Generic.HashSet<string>();
            allowedOperationsGroups = new System.Collections.Generic.HashSet<string>();
            deniedOperationsGroups = new System.Collections.Generic.HashSet<string>();
        }

        /// <summary>
        /// A null array is skipped rather than passed to UnionWith; otherwise names are merged with
        /// earlier calls, never replaced.
        /// </summary>
        public SetPandoraResourceOperationsRequestBuilder AllowOperations(params string[] operations)
        {
            if (operations != null)
            {
                allowedOperations.UnionWith(operations);
            }

            return this;
        }

        /// <summary>
        /// Same merge and null skip as AllowOperations; adding a name here leaves it in the allowed
        /// set if it is there.
        /// </summary>
        public SetPandoraResourceOperationsRequestBuilder DenyOperations(params string[] operations)
        {
            if (operations != null)
            {
                deniedOperations.UnionWith(operations);
            }

            return this;
        }

        /// <summary>
        /// Merges group names into the allowed groups; a null array is ignored.
        /// </summary>
        public SetPandoraResourceOperationsRequestBuilder AllowOperationsGroups(params string[] operationsGroups)
        {
            if (operationsGroups != null)
            {
                allowedOperationsGroups.UnionWith(operationsGroups);
            }

            return this;
        }

        /// <summary>
        /// Merges group names into the denied groups; a null array is ignored.
        /// </summary>
        public SetPandoraResourceOperationsRequestBuilder DenyOperationsGroups(params string[] operationsGroups)
        {
            if (operationsGroups != null)
            {
                deniedOperationsGroups.UnionWith(operationsGroups);
            }

            return this;
        }

        public SetPandoraResourceOperationsRequest Build()
        {
            // Each set becomes a new list, so later builder calls do not touch this request. All
            // four lists are List<string>, so the compiler does not check the order allowed,
            // denied, allowed groups, denied groups, and it must match the constructor.
            return new SetPandoraResourceOperationsRequest(service, id, 
                new PandoraPermissionsUpdate(
                    allowedOperations.ToList(), deniedOperations.ToList(), 
                    allowedOperationsGroups.ToList(),  deniedOperationsGroups.ToList()));
        }
    }
}
