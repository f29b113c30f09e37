/*
 * Change event for a single certificate. Thumbprint must be present and non-null in the JSON,
 * while Updates and Deletes must appear as keys but may hold null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Portal.Common;

namespace Portal.Certificates
{
	[Obsolete]
	public class CertificatesEvent : EventBase
	{
		[JsonProperty(Required = Required.Always)]
		public string Thumbprint { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public RequisitesBase Updates { get; set; }

		[JsonProperty(Required = Required.AllowNull)]
		public IList<string> Deletes { get; set; }
	}
}
