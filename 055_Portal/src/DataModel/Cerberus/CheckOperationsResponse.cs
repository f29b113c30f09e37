/*
 * Carries the list of operation names allowed by an operations check.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class CheckOperationsResponse
    {
        public IList<string> AllowedOperations { get; set; }
    }
}
