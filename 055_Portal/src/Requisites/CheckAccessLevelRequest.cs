/*
 * Internal request that pairs a permission subject with permission objects for an access-level
 * check.
 */
namespace Portal.Requisites
{
	internal class CheckAccessLevelRequest
	{
		public CheckAccessLevelRequest(PermissionSubject subject, PermissionObjects objects)
		{
			Subject = subject;
			Objects = objects;
		}
		
		public PermissionSubject Subject {get;set;}
		public PermissionObjects Objects {get;set;}
	}
}
