/*
 * One certificate change: requisites to set go in Updates, and requisite names to remove go in
 * Deletes.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.Certificates
{
	public class CertificateData
	{
		public string Thumbprint { get; set; }
		public RequisitesBase Updates { get; set; }
		public IList<string> Deletes { get; set; }
	}
}
