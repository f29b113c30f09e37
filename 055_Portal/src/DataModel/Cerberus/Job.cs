/*
 * A named set of operation names within a service, with a description.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class Job
    {
        public string Name { get; set; }

        public string Service { get; set; }

        public string Description { get; set; }

        public List<string> Operations { get; set; }
    }
}
