/*
 * Paging request for permission events: an optional offset, a take count and a read-from-end flag.
 */
namespace Portal.DataModel.Permissions
{
    public class PermissionsEventRequest
    {
        public static int MaxCountEventsInOneRequest = 1000;

        public long? Offset { get; set; }

        public int? Take { get; set; }

        public bool? ReadFromEnd { get; set; }
    }
}
