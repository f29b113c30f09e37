/*
 * Builds an obsolete check-constraints request for a session identity. Create starts a builder
 * holding the subject, the With methods fill a single constraints object with second-factor,
 * allowed auth mode and password strength requirements, and Build wraps subject and constraints in
 * a request with get-only properties.
 */
using System;
using Vostok.Logging.Abstractions;
using Newtonsoft.Json;
using CerberusAuthModes = Portal.DataModel.Cerberus.CerberusAuthModes;

namespace Portal.DataModel.CerberusV2
{
    [Obsolete("Используйте CerberusV2_1.CheckConstraintsRequest")]
    public class CheckConstraintsRequest
    {
        [JsonConstructor]
        internal CheckConstraintsRequest(
            AuthSidIdentity subjectIdentity,
            Cerberus.AuthModeConstraints authConstraints)
        {
            SubjectIdentity = subjectIdentity;
            AuthConstraints = authConstraints;
        }

        public AuthSidIdentity SubjectIdentity { get; }

        public Cerberus.AuthModeConstraints AuthConstraints { get; }

        public static CheckConstraintsRequestBuilder Create(AuthSidIdentity subject)
        {
            return new CheckConstraintsRequestBuilder(subject);
        }
    }

    public class CheckConstraintsRequestBuilder
    {
        private readonly AuthSidIdentity subject;
        private Cerberus.AuthModeConstraints constants;

        internal CheckConstraintsRequestBuilder(AuthSidIdentity subject)
        {
            this.subject = subject;
            // Allowed starts as an empty list so WithAuthMode can add to it without a null check;
            // a request built with no auth modes carries an empty list.
            constants = new Cerberus.AuthModeConstraints
            {
                Allowed = new System.Collections.Generic.List<CerberusAuthModes>()
            };
        }

        /// <summary>
        /// With no argument this sets the requirement to true; passing false clears an earlier
        /// call.
        /// </summary>
        public CheckConstraintsRequestBuilder WithSecondFactor(bool requiredSecondFactor = true)
        {
            constants.RequiredSecondFactor = requiredSecondFactor;
            return this;
        }

        public CheckConstraintsRequestBuilder WithAuthMode(System.Collections.Generic.IEnumerable<CerberusAuthModes> authModes)
        {
            // Modes are appended as given, with no de-duplication.
            constants.Allowed.AddRange(authModes);
            return this;
        }

        public CheckConstraintsRequestBuilder WithAuthMode(CerberusAuthModes authMode)
        {
            constants.Allowed.Add(authMode);
            return this;
        }

        public CheckConstraintsRequestBuilder WithPasswordStrength(Portal.Auth.PasswordStrengthLevel passwordStrength)
        {
            constants.RequiredPasswordStrength = passwordStrength;
            return this;
        }

        public CheckConstraintsRequest Build()
        {
            // The Allowed list is passed without copying, so auth modes added after Build also
            // show up in requests already built.
            return new CheckConstraintsRequest(subject, constants);
        }
    }
}
