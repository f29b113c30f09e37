/*
 * Change request for a certificate by thumbprint: requisites to set, requisite names to delete,
 * plus a filter.
 */
using System.Collections.Generic;
using Kontur.Rest.Filter;
using Portal.Common;

namespace Portal.Certificates
{
	public class UpdateRequest
	{
		public string Thumbprint { get; set; }

		public RequisitesBase Updates { get; set; }

		public List<string> Deletes { get; set; }

		public IFilter Filter { get; set; }
	}
}
