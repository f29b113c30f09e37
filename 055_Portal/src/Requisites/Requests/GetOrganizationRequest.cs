/*
 * Lookup of a single organization by id, with optional flags for deleted records and alias
 * handling.
 */
using System;

namespace Portal.Requisites.Requests
{
	public class GetOrganizationRequest
	{
		public Guid OrganizationId { get; set; }

		public bool? IgnoreDeletedFlag { get; set; }
		
		public bool? IgnoreAliasHandling { get; set; }
	}
}
