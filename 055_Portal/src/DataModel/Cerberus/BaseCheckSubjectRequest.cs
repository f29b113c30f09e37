/*
 * Common fields for checks about a subject: the service name and the subject's identity.
 */
namespace Portal.DataModel.Cerberus
{
    public class BaseCheckSubjectRequest
    {
        public string Service { get; set; }
        public ISubjectIdentity SubjectIdentity { get; set; }
    }
}
