/*
 * Subject check request carrying the role names to check for that subject.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class CheckSubjectAccessRequest : BaseCheckSubjectRequest
    {
        public IList<string> Roles { get; set; }
    }
}
