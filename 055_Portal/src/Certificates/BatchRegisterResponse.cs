/*
 * Batch registration reply; Results must be present in the JSON or deserialization fails.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.Certificates
{
	public class BatchRegisterResponse
	{
		[JsonProperty(Required = Required.Always)]
		public IList<BatchRegisterResult> Results { get; set; }
	}
}
