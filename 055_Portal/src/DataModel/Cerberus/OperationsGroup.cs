/*
 * A named and described group of operation names.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class OperationsGroup
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public List<string> Operations { get; set; }
    }
}
