/*
 * Request for one certificate by thumbprint, optionally limited to the listed fields.
 */
using System.Collections.Generic;

namespace Portal.Certificates
{
	public class GetRequest
	{
		public string Thumbprint { get; set; }

		public List<string> Fields { get; set; }
	}
}
