/*
 * Builds a paged search for principals with permissions on one object in a service. Create starts
 * a builder at take 100 and skip 0. The caller may choose at most one action, either a single
 * operation or an operations group, plus a principal type and paging. Build then copies that state
 * into an immutable request.
 */
using Newtonsoft.Json;
using Portal.DataModel.RequestBuilding;
using Portal.DataModel.Cerberus;

using System;

namespace Portal.DataModel.CerberusV2
{
    public class SearchPrincipalsWithPermissionsRequest : IServiceNameRequest, IPaginationRequest
    {
        /// <summary>
        /// The JSON constructor lets deserialization set the get-only properties. Being internal,
        /// it leaves Create as the entry point for code outside the assembly.
        /// </summary>
        [JsonConstructor]
        internal SearchPrincipalsWithPermissionsRequest(string service, Object @object, Action action, PrincipalType? type, int take, int skip)
        {
            Service = service;
            Object = @object;
            Action = action;
            Type = type;
            Take = take;
            Skip = skip;
        }

        [JsonIgnoreIfNull]
        public string Service { get; }
        public Object Object { get; }
        public Action Action { get; }

        [JsonIgnoreIfNull]
        public PrincipalType? Type { get; }

        [JsonIgnoreIfNull]
        public int Take { get; }

        [JsonIgnoreIfNull]
        public int Skip { get; }

        public static SearchPrincipalsWithPermissionsRequestBuilder Create(string service, Object @object)
        {
            return new SearchPrincipalsWithPermissionsRequestBuilder(service, @object);
        }
    }

    public class SearchPrincipalsWithPermissionsRequestBuilder
    {
        private readonly string service;
        private readonly Object @object;
        /// <summary>
        /// Stays null until WithOperation or WithOperationsGroup is called. If neither is called,
        /// Build passes a null action.
        /// </summary>
        private Action action;
        private PrincipalType? principalType;
        private int take;
        private int skip;

        internal SearchPrincipalsWithPermissionsRequestBuilder(string service, Object @object)
        {
            this.service = service;
            this.@object = @object;
            this.take = 100;
            this.skip = 0;
        }

        /// <summary>
        /// Throws InvalidOperationException when an action is already set by either method. Calling
        /// it twice, or after WithOperationsGroup, fails instead of replacing the first choice.
        /// </summary>
        public SearchPrincipalsWithPermissionsRequestBuilder WithOperation(string operation)
        {
            if (action != null)
                throw new InvalidOperationException();

            action = new OperationAction(operation);
            return this;
        }

        /// <summary>
        /// Shares the single action slot with WithOperation under the same once-only rule.
        /// </summary>
        public SearchPrincipalsWithPermissionsRequestBuilder WithOperationsGroup(string operationsGroup)
        {
            if (action != null)
                throw new InvalidOperationException();

            action = new OperationsGroupAction(operationsGroup);
            return this;
        }

        public SearchPrincipalsWithPermissionsRequestBuilder WithPrincipalType(PrincipalType type)
        {
            principalType = type;
            return this;
        }

        public SearchPrincipalsWithPermissionsRequestBuilder WithPagination(int take, int skip = 0)
        {
            this.take = take;
            this.skip = skip;
            return this;
        }

        public SearchPrincipalsWithPermissionsRequest Build()
        {
            return new SearchPrincipalsWithPermissionsRequest(service, @object, action, principalType, take, skip);
        }
    }
}
