/*
 * Identifies a permission entry by consumer and resource id. The constructor rejects a null, empty
 * or whitespace resource id with ArgumentException, and both values are read-only afterwards.
 */
using System;

namespace Portal.DataModel.Permissions
{
    [Serializable]
    public class ServiceInfoId
    {
        public ServiceInfoId(Guid consumerId, string resourceId)
        {
            if (string.IsNullOrWhiteSpace(resourceId))
                throw new ArgumentException("Resource id cannot be null or whitespace", nameof(resourceId));
            ConsumerId = consumerId;
            ResourceId = resourceId;
        }

        public Guid ConsumerId { get; }
        public string ResourceId { get; }
    }
}
