/*
 * Response wrappers that hold lists of Job entities and of OperationsGroup entities respectively.
 */
using System.Collections.Generic;

using Portal.DataModel.Cerberus.Entities;

namespace Portal.DataModel.Cerberus
{
    public class GetJobsResponse
    {
        public List<Job> Jobs { get; set; }
    }

    public class GetOperationsGroupsResponse
    {
        public List<OperationsGroup> OperationsGroups { get; set; }
    }
}
