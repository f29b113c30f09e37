/*
 * Certificate search reply; TotalHits and Results must both be present in the JSON, and each hit
 * is a map from field name to string value.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Portal.Certificates
{
	public class SearchResponse
	{
		[JsonProperty(Required = Required.Always)]
		public int TotalHits { get; set; }

		[JsonProperty(Required = Required.Always)]
		public IList<Dictionary<string, string>> Results { get; set; }
	}
}
