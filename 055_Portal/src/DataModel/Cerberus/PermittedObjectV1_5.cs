/*
 * Internal older shape of a permitted object, in which the keyed groups are the AllowedJobs map of
 * JobOperations.
 */
using System.Collections.Generic;
using Portal.DataModel.Cerberus.Entities;

namespace Portal.DataModel.Cerberus
{
    internal class PermittedObjectV1_5
    {
        public string ObjectName { get; set; }

        public List<string> AllowedOperations { get; set; }

        public Dictionary<string, JobOperations> AllowedJobs { get; set; }
    }
}
