/*
 * Internal immutable request that gives a subject the stated access level over permission objects.
 */
namespace Portal.Requisites
{
	internal class SetPermissionRequest
	{
		public SetPermissionRequest(PermissionSubject subject, PermissionObjects objects, AccessLevel accessLevel)
		{
			Subject = subject;
			Objects = objects;
			AccessLevel = accessLevel;
		}

		public PermissionSubject Subject { get; }
		public PermissionObjects Objects { get; }
		public AccessLevel AccessLevel { get; }
	}
}
