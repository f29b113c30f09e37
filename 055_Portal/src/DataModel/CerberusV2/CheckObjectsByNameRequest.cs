/*
 * Builds a check request for named objects: a service, a subject identity, the objects, the
 * operation names and a flag asking for permission details. Create takes one object or a sequence,
 * the builder then collects service, operations, extra objects and the flag, and Build hands
 * everything to the request.
 */
using System.Collections.Generic;
using System.Linq;
using Vostok.Logging.Abstractions;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    public class CheckObjectsByNameRequest : ICheckRequest
    {
        [JsonConstructor]
        internal CheckObjectsByNameRequest(string service, ISubjectIdentity subjectIdentity, List<Object> objects, List<string> operations, bool needPermissionsDetails = false)
        {
            Service = service;
            SubjectIdentity = subjectIdentity;
            Operations = operations;
            Objects = objects;
            NeedPermissionsDetails = needPermissionsDetails;
        }

        public string Service { get; }

        public ISubjectIdentity SubjectIdentity { get; }

        public IReadOnlyList<string> Operations { get; }

        public IReadOnlyList<Object> Objects { get; }

        public bool NeedPermissionsDetails { get; }

        public static CheckObjectsRequestBuilder Create(ISubjectIdentity subject, IEnumerable<Object> objects)
        {
            return new CheckObjectsRequestBuilder(subject, objects);
        }

        public static CheckObjectsRequestBuilder Create(ISubjectIdentity subject, Object @object)
        {
            return new CheckObjectsRequestBuilder(subject, new[] { @object });
        }
    }

    public class CheckObjectsRequestBuilder
    {
        private readonly List<Object> objects;
        private readonly ISubjectIdentity subject;
        private string service;
        private bool needPermissionsDetails = false;
        private HashSet<string> operations = new HashSet<string>();

        internal CheckObjectsRequestBuilder(ISubjectIdentity subject, IEnumerable<Object> objects)
        {
            this.subject = subject;
            // ToList copies the caller's sequence, so AppendObject never changes it; a null
            // sequence makes ToList throw ArgumentNullException.
            this.objects = objects.ToList();
        }

        public CheckObjectsRequestBuilder WithService(string service)
        {
            this.service = service;
            return this;
        }

        public CheckObjectsRequestBuilder WithOperations(IEnumerable<string> operations)
        {
            // Replaces any operations appended earlier instead of adding to them.
            this.operations = new HashSet<string>(operations);
            return this;
        }

        public CheckObjectsRequestBuilder AppendOperation(string operation)
        {
            operations.Add(operation);
            return this;
        }

        public CheckObjectsRequestBuilder AppendObject(Object @object)
        {
            // Objects are kept as a list, so unlike operations the same object can appear twice.
            objects.Add(@object);
            return this;
        }

        public CheckObjectsRequestBuilder WithPermissionsDetails(bool isNeedPermissionsDetails)
        {
            needPermissionsDetails = isNeedPermissionsDetails;
            return this;
        }

        public CheckObjectsByNameRequest Build()
        {
            // Operations are copied into a new list, but the objects list is handed over as is, so
            // objects appended after Build also appear in that request.
            return new CheckObjectsByNameRequest(
                service, subject, objects, new List<string>(operations), needPermissionsDetails);
        }
    }
}
