/*
 * Plain holder for a single list of operation names.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus.Entities
{
    public class OperationsGroupOperations
    {
        public List<string> Operations { get; set; }
    }
}
