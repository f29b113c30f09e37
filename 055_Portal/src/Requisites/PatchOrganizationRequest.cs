/*
 * Patch addressed to one organization by id, with content and an optional filter.
 */
using System;
using Kontur.Rest.Filter;

namespace Portal.Requisites
{
	public sealed class PatchOrganizationRequest : PatchRequest
	{
		public PatchOrganizationRequest(Guid organizationId, PatchContent content, IFilter filter = null) 
			: base(content, filter)
		{
			OrganizationId = organizationId;
		}
		
		public Guid OrganizationId { get; }
	}
}
