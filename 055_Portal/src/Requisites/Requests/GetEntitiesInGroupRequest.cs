/*
 * Base for listing a group's members by group id, with an optional override for the deleted flag.
 */
using System;

namespace Portal.Requisites.Requests
{
	public abstract class GetEntitiesInGroupRequest
	{
		public Guid GroupId { get; set; }

		public bool? IgnoreDeletedFlag { get; set; }
	}
}
