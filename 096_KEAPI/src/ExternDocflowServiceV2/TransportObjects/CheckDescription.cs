/*
 * Recipient and final recipient sent as additional information with a check.
 */
namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
	public class CheckDescription
	{
		public string Recipient { get; set; }

		public string FinalRecipient { get; set; }
	}
}
