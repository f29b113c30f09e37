/*
 * Internal request to remove a subject's permissions over the given objects; Mode carries the
 * PermissionSearchMode for the deletion.
 */
namespace Portal.Requisites
{
	internal class DeletePermissionsRequest
	{
		public DeletePermissionsRequest(PermissionSubject subject, PermissionObjects objects, PermissionSearchMode mode)
		{
			Subject = subject;
			Objects = objects;
			Mode = mode;
		}

		public PermissionSubject Subject { get; set; }
		public PermissionObjects Objects { get; set; }
		public PermissionSearchMode Mode { get; set; }
	}
}
