/*
 * Request body for fetching several certificates by thumbprint, optionally limited to the listed
 * fields.
 */
using System.Collections.Generic;

namespace Portal.Certificates
{
	public class BatchGetRequest
	{
		public string[] Thumbprints { get; set; }
		
		public List<string> Fields { get; set; }
	}
}
