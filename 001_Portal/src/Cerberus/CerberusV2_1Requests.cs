// Version 2.1 request types that the Cerberus clients send (not in the data model); written from those callers.
using Portal.DataModel.CerberusV2;

namespace Portal.DataModel.CerberusV2_1
{
    /// <summary>
    /// Sets a target's constraints through the v2.1 route; same fields as the Cerberus request.
    /// </summary>
    public class SetAuthConstraintsRequest : Cerberus.SetAuthConstraintsRequest
    {
    }

    /// <summary>
    /// Checks a subject against version 2.1 auth-mode constraints.
    /// </summary>
    public class CheckConstraintsRequest
    {
        public CheckConstraintsRequest(AuthSidIdentity subjectIdentity, AuthModeConstraints authConstraints)
        {
            SubjectIdentity = subjectIdentity;
            AuthConstraints = authConstraints;
        }

        public AuthSidIdentity SubjectIdentity { get; }

        public AuthModeConstraints AuthConstraints { get; }
    }
}
