/*
 * Read position, page size and direction flag for the event feed; every value is optional.
 */
namespace Portal.Certificates
{
	public class EventsRequest
	{
		public long? Offset { get; set; }

		public int? Take { get; set; }
		
		public bool? ReadFromEnd { get; set; }
	}
}
