/*
 * Event that carries several certificate changes at once, each as a CertificateData entry.
 */
using System.Collections.Generic;
using Portal.Common;

namespace Portal.Certificates
{
	public class CertificatesEventV2 : EventBase
	{
		public IList<CertificateData> Certificates { get; set; }
	}
}
