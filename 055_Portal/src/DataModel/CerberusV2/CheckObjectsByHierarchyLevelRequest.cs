/*
 * Builds a check request carrying a service, a subject identity, a set of operation names and a
 * hierarchy level. Create fixes subject and level, WithService and the operation methods fill the
 * builder, and Build copies the operations into the request.
 */
using System.Collections.Generic;
using Vostok.Logging.Abstractions;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    public class CheckObjectsByHierarchyLevelRequest : ICheckRequest
    {
        [JsonConstructor]
        internal CheckObjectsByHierarchyLevelRequest(string service, ISubjectIdentity subjectIdentity, List<string> operations, int? hierarchyLevel)
        {
            Service = service;
            SubjectIdentity = subjectIdentity;
            // A missing level in deserialized JSON arrives as null and becomes 1, the same default
            // that Create uses.
            HierarchyLevel = hierarchyLevel ?? 1;
            Operations = operations;
        }

        public string Service { get; }

        public ISubjectIdentity SubjectIdentity { get; }

        public IList<string> Operations { get; }
        public int HierarchyLevel { get; }

        public static CheckObjectsByHierarchyLevelRequestBuilder Create(ISubjectIdentity subject, int hierarchyLevel = 1)
        {
            return new CheckObjectsByHierarchyLevelRequestBuilder(subject, hierarchyLevel);
        }
    }

    public class CheckObjectsByHierarchyLevelRequestBuilder
    {
        private readonly int hierarchyLevel;
        private readonly ISubjectIdentity subject;
        private string service;
        /// <summary>
        /// A set, so appending "read" twice still yields a single entry in the built request.
        /// </summary>
        private HashSet<string> operations = new HashSet<string>();

        internal CheckObjectsByHierarchyLevelRequestBuilder(ISubjectIdentity subject, int hierarchyLevel)
        {
            this.subject = subject;
            this.hierarchyLevel = hierarchyLevel;
        }

        public CheckObjectsByHierarchyLevelRequestBuilder WithService(string service)
        {
            this.service = service;
            return this;
        }

        public CheckObjectsByHierarchyLevelRequestBuilder WithOperations(IEnumerable<string> operations)
        {
            // Replaces the whole set, so operations appended before this call are dropped; call it
            // first and append afterwards.
            this.operations = new HashSet<string>(operations);
            return this;
        }

        public CheckObjectsByHierarchyLevelRequestBuilder AppendOperation(string operation)
        {
            operations.Add(operation);
            return this;
        }

        public CheckObjectsByHierarchyLevelRequest Build()
        {
            // The new list keeps later builder calls from changing a built request; its order is
            // the set's enumeration order, and service is null unless WithService was called.
            return new CheckObjectsByHierarchyLevelRequest(service, subject, new List<string>(operations), hierarchyLevel);
        }
    }
}
