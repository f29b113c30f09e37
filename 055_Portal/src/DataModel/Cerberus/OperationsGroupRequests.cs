/*
 * Service-scoped requests for managing operations groups by name. Create supplies the full
 * operation list and update supplies lists to append and to remove. Delete needs only the name,
 * and listing needs only the service.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Cerberus
{
    public class CreateOperationsGroupRequest : ServiceNameRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public List<string> Operations { get; set; }
    }

    public class DeleteOperationsGroupRequest : ServiceNameRequest
    {
        public string Name { get; set; }
    }

    public class GetOperationsGroupsRequest : ServiceNameRequest
    {
    }

    public class UpdateOperationsGroupRequest : ServiceNameRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public List<string> AppendOperations { get; set; }
        public List<string> RemoveOperations { get; set; }
    }
}
