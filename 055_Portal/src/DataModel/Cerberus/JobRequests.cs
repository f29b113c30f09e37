/*
 * Request types for creating, deleting, listing and updating Job records. Each is scoped to a
 * service through ServiceNameRequest and is marked Obsolete in favor of the matching
 * OperationsGroup request, which has the same fields.
 */
using System;
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    /// <summary>
    /// Obsolete is used here without the error flag, so using these types only raises a compiler
    /// warning.
    /// </summary>
    [Obsolete("Используйте CreateOperationsGroupRequest. Job была переименована в OperationsGroup.")]
    public class CreateJobRequest : ServiceNameRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public List<string> Operations { get; set; }
    }

    [Obsolete("Используйте DeleteOperationsGroupRequest. Job была переименована в OperationsGroup.")]
    public class DeleteJobRequest : ServiceNameRequest
    {
        public string Name { get; set; }
    }

    [Obsolete("Используйте GetOperationsGroupsRequest. Job была переименована в OperationsGroup.")]
    public class GetJobsRequest : ServiceNameRequest
    {
    }

    [Obsolete("Используйте UpdateOperationsGroupRequest. Job была переименована в OperationsGroup.")]
    public class UpdateJobRequest : ServiceNameRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// An update carries separate lists of operations to append and to remove, rather than one
        /// full replacement list.
        /// </summary>
        public List<string> AppendOperations { get; set; }
        public List<string> RemoveOperations { get; set; }
    }
}
