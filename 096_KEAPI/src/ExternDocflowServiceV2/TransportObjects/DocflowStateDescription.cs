/*
 * Summary of a docflow's state: common status and success state as strings, the transaction types
 * involved, and whether a reply is needed.
 */
using System.Collections.Generic;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
	public class DocflowStateDescription
	{
		public string CommonStatus { get; set; }
		
		public string SuccessState { get; set; }
		
		public IList<string> TransactionTypes { get; set; }
		
		public bool NeedReply { get; set; }
	}
}
