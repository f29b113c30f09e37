/*
 * Reply that holds the requisites of a rejected patch.
 */
namespace Portal.Requisites
{
	public class PatchRejectedResponse
	{
		public Requisites Requisites { get; set; }
	}
}
