/*
 * Lookup of a group's members that are users; it adds nothing to its base.
 */
namespace Portal.Requisites.Requests
{
	public class GetUsersInGroupRequest : GetEntitiesInGroupRequest
	{
	}
}
