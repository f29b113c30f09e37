/*
 * Reply that holds a single AccessLevel value.
 */
namespace Portal.Requisites
{
	public class AccessLevelResponse
	{
		public AccessLevel AccessLevel { get; set; }
	}
}
