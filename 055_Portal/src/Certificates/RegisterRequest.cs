/*
 * Registration of a single certificate: its thumbprint, its raw bytes and the requisites to
 * attach.
 */
using Portal.Common;

namespace Portal.Certificates
{
	public class RegisterRequest
	{
		public string Thumbprint { get; set; }

		public byte[] RawData { get; set; }

		public RequisitesBase Requisites { get; set; }
	}
}
