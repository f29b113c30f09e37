/*
 * Subject operations check extended with the object names to check.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class CheckSubjectObjectsRequest : CheckSubjectOperationsRequest
    {
        public IList<string> Objects { get; set; }
    }
}
