/*
 * Subject check request carrying the operation names to check.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class CheckSubjectOperationsRequest : BaseCheckSubjectRequest
    {
        public IList<string> Operations { get; set; }
    }
}
