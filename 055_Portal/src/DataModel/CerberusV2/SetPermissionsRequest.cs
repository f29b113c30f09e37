/*
 * Builds a request that sets permissions for one recipient, a role or a principal, on one object
 * within a service. The two Create overloads wrap the recipient in the matching permittee type.
 * The caller then adds allowed and denied operations and operations groups, each kind to its own
 * set. Build turns each set into a list and wraps them, with the object, in a PermissionUpdate
 * that copies them again and exposes them read-only. An operation may sit in both an allowed and a
 * denied set; both pass through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Portal.DataModel.Cerberus;

namespace Portal.DataModel.CerberusV2
{
    public class PermissionUpdate
    {
        /// <summary>
        /// Each list is copied and a null list becomes empty, so all four properties hold a list,
        /// as their NotNull annotations state. This holds even when deserialization supplies null
        /// for a missing field.
        /// </summary>
        [JsonConstructor]
        internal PermissionUpdate(Object @object, List<string> allowedOperations, List<string> allowedOperationsGroups, List<string> deniedOperations, List<string> deniedOperationsGroups)
        {
            Object = @object;
            AllowedOperations = CopyOrEmpty(allowedOperations);
            AllowedOperationsGroups = CopyOrEmpty(allowedOperationsGroups);
            DeniedOperations = CopyOrEmpty(deniedOperations);
            DeniedOperationsGroups = CopyOrEmpty(deniedOperationsGroups);
        }

        public Object Object { get; }
        [NotNull] public IReadOnlyList<string> AllowedOperations { get; }
        [NotNull] public IReadOnlyList<string> AllowedOperationsGroups { get; }
        [NotNull] public IReadOnlyList<string> DeniedOperations { get; }
        [NotNull] public IReadOnlyList<string> DeniedOperationsGroups { get; }

        /// <summary>
        /// Used for all four lists. The copy means later changes to the caller's list can't reach
        /// this update.
        /// </summary>
        private static List<T> CopyOrEmpty<T>(List<T> collection) =>
            collection != null ? new List<T>(collection) : new List<T>();
    }

    /// <summary>
    /// Immutable request that outside code gets only through Create and the builder, since its
    /// constructor is internal. Recipient is the permittee chosen by the Create overload.
    /// </summary>
    public class SetPermissionsRequest : IServiceNameRequest
    {
        internal SetPermissionsRequest(string service, IPermittee recipient, PermissionUpdate update)
        {
            Service = service;
            Recipient = recipient;
            Update = update;
        }

        public string Service { get; }
        public IPermittee Recipient { get; }
        public PermissionUpdate Update { get; }

        /// <summary>
        /// Wraps the role name in a RolePermittee, while the principal overload uses a
        /// PrincipalPermittee. Either way the builder holds an IPermittee.
        /// </summary>
        public static SetPermissionsRequestBuilder Create(string service, string role, Object @object)
            => new SetPermissionsRequestBuilder(service, new RolePermittee(role), @object);

        public static SetPermissionsRequestBuilder Create(string service, Principal principal, Object @object)
            => new SetPermissionsRequestBuilder(service, new PrincipalPermittee(principal), @object);
    }

    public class SetPermissionsRequestBuilder
    {
        private readonly string service;
        private readonly Object @object;
        private readonly IPermittee permittee;
        /// <summary>
        /// Each kind of entry has its own set, so repeats within a kind collapse to one entry.
        /// Ordering is not guaranteed.
        /// </summary>
        private readonly HashSet<string> allowedOperations;
        private readonly HashSet<string> allowedOperationsGroups;
        private readonly HashSet<string> deniedOperations;
        private readonly HashSet<string> deniedOperationsGroups;

        internal SetPermissionsRequestBuilder(string service, IPermittee permittee, Object @object)
        {
            this.service = service;
            this.permittee = permittee;
            this.@object = @object;

            allowedOperations = new HashSet<string>();
            allowedOperationsGroups = new HashSet<string>();
            deniedOperations = new HashSet<string>();
            deniedOperationsGroups = new HashSet<string>();
        }

        /// <summary>
        /// Single-value adders skip null and empty strings, so AllowOperations("") leaves the set
        /// unchanged. The other three single-value adders follow the same rule.
        /// </summary>
        public SetPermissionsRequestBuilder AllowOperations(string operation)
        {
            if (!string.IsNullOrEmpty(operation))
                allowedOperations.Add(operation);
            return this;
        }

        /// <summary>
        /// Sequence adders skip only a null sequence. UnionWith adds every element, so
        /// AllowOperations of "read", "" and "read" stores two entries, "read" and the empty
        /// string, unlike the single-value overload. The other sequence adders behave the same way.
        /// </summary>
        public SetPermissionsRequestBuilder AllowOperations(IEnumerable<string> operations)
        {
            if (operations != null)
                allowedOperations.UnionWith(operations);
            return this;
        }

        public SetPermissionsRequestBuilder DenyOperations(string operation)
        {
            if (!string.IsNullOrEmpty(operation))
                deniedOperations.Add(operation);
            return this;
        }

        public SetPermissionsRequestBuilder DenyOperations(IEnumerable<string> operations)
        {
            if (operations != null)
                deniedOperations.UnionWith(operations);
            return this;
        }

        public SetPermissionsRequestBuilder AllowOperationsGroups(string operationsGroup)
        {
            if (!string.IsNullOrEmpty(operationsGroup))
                allowedOperationsGroups.Add(operationsGroup);
            return this;
        }

        public SetPermissionsRequestBuilder AllowOperationsGroups(IEnumerable<string> operationsGroups)
        {
            if (operationsGroups != null)
                allowedOperationsGroups.UnionWith(operationsGroups);
            return this;
        }

        public SetPermissionsRequestBuilder DenyOperationsGroups(string operationsGroup)
        {
            if (!string.IsNullOrEmpty(operationsGroup))
                deniedOperationsGroups.Add(operationsGroup);
            return this;
        }

        public SetPermissionsRequestBuilder DenyOperationsGroups(IEnumerable<string> operationsGroups)
        {
            if (operationsGroups != null)
                deniedOperationsGroups.UnionWith(operationsGroups);
            return this;
        }

        /// <summary>
        /// Each set becomes a list, and PermissionUpdate copies it once more. For example,
        /// AllowOperations("read") twice and then DenyOperations("read") yields one allowed and one
        /// denied "read".
        /// </summary>
        public SetPermissionsRequest Build()
        {
            return new SetPermissionsRequest(
                service,
                permittee,
                new PermissionUpdate(
                    @object,
                    allowedOperations.ToList(),
                    allowedOperationsGroups.ToList(),
                    deniedOperations.ToList(),
                    deniedOperationsGroups.ToList()
                )
            );
        }
    }
}
