/*
 * One certificate in a batch registration: its raw bytes plus the requisites to store with it.
 */
using Portal.Common;

namespace Portal.Certificates
{
	public class BatchRegisterItem
	{
		public byte[] RawData { get; set; }

		public RequisitesBase Requisites { get; set; }
	}
}
