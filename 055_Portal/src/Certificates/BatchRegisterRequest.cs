/*
 * Wraps the list of BatchRegisterItem entries sent in one batch registration call.
 */
using System.Collections.Generic;

namespace Portal.Certificates
{
	public class BatchRegisterRequest
	{
		public List<BatchRegisterItem> Items { get; set; }
	}
}
