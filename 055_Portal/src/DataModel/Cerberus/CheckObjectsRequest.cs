/*
 * Extends an operations check with a list of object names to check.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class CheckObjectsRequest : CheckOperationsRequest
    {
        public IList<string> Objects { get; set; }
    }
}
