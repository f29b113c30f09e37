/*
 * One logger message from a check, with its level and source as text.
 */
namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
	public class CheckLog
	{
		public string Level { get; set; }
		
		public string Message { get; set; }
		
		public string Source { get; set; }
	}
}
