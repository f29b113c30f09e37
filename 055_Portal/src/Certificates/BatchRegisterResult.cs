/*
 * Outcome for one registered certificate: its thumbprint, its stored requisites or an error
 * message.
 */
using System.Collections.Generic;

namespace Portal.Certificates
{
	public class BatchRegisterResult
	{
		public Dictionary<string, string> Requisites { get; set; }
		public string Error { get; set; }
		public string Thumbprint { get; set; }
	}
}
