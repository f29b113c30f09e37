/*
 * Request that names one certificate, by thumbprint, to delete.
 */
namespace Portal.Certificates
{
	public class DeleteRequest
	{
		public string Thumbprint { get; set; }
	}
}
