/*
 * Builds a check request with a service, a subject identity and a set of role names; Create fixes
 * the subject, the builder collects service and roles, and Build copies the roles into the
 * request.
 */
using System.Collections.Generic;
using Vostok.Logging.Abstractions;
using Newtonsoft.Json;

namespace Portal.DataModel.CerberusV2
{
    public class CheckRolesRequest : ICheckRequest
    {
        [JsonConstructor]
        internal CheckRolesRequest(string service, ISubjectIdentity subjectIdentity, IReadOnlyList<string> roles)
        {
            Service = service;
            SubjectIdentity = subjectIdentity;
            Roles = roles;
        }

        public string Service { get; }

        public ISubjectIdentity SubjectIdentity { get; }

        public IReadOnlyList<string> Roles { get; }

        public static CheckRolesRequestBuilder Create(ISubjectIdentity subject)
        {
            return new CheckRolesRequestBuilder(subject);
        }
    }

    public class CheckRolesRequestBuilder
    {
        private readonly ISubjectIdentity subject;
        private string service;
        /// <summary>
        /// A set, so repeated role names collapse into one entry.
        /// </summary>
        private HashSet<string> roles = new HashSet<string>();

        internal CheckRolesRequestBuilder(ISubjectIdentity subject)
        {
            this.subject = subject;
        }

        public CheckRolesRequestBuilder WithService(string service)
        {
            this.service = service;
            return this;
        }

        public CheckRolesRequestBuilder WithRoles(IEnumerable<string> roles)
        {
            // Replaces the set, dropping roles appended before this call.
            this.roles = new HashSet<string>(roles);
            return this;
        }

        public CheckRolesRequestBuilder AppendRole(string role)
        {
            roles.Add(role);
            return this;
        }

        public CheckRolesRequest Build()
        {
            // The copy keeps later builder calls from changing a built request; service stays null
            // unless WithService was called.
            return new CheckRolesRequest(service, subject, new List<string>(roles));
        }
    }
}
