/*
 * Service-scoped request types for creating, reading, updating, deleting and listing objects a
 * page at a time. An update names the target object separately from its new ObjectInfo, while a
 * create takes a NamedObjectInfo.
 */
using Portal.DataModel.Cerberus.Entities;

namespace Portal.DataModel.Cerberus
{
    public class CreateObjectRequest : ServiceNameRequest
    {
        public NamedObjectInfo ObjectInfo { get; set; }
    }

    public class DeleteObjectByNameRequest : ServiceNameRequest
    {
        public string Name { get; set; }
    }

    public class GetObjectByNameRequest : ServiceNameRequest
    {
        public string Name { get; set; }
    }

    public class GetServiceObjectsRequest : ServiceNameRequest, IPaginationRequest
    {
        public int Skip { get; set; }
        /// <summary>
        /// When the caller sets neither value, paging starts at Skip 0 and takes 100 items.
        /// </summary>
        public int Take { get; set; } = 100;
    }

    public class UpdateObjectByNameRequest : ServiceNameRequest
    {
        public string Name { get; set; }
        public ObjectInfo ObjectInfo { get; set; }
    }
}
