/*
 * Lookup of a group's members that are organizations; it adds nothing to its base.
 */
namespace Portal.Requisites.Requests
{
	public class GetOrganizationsInGroupRequest : GetEntitiesInGroupRequest
	{
	}
}
