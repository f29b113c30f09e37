/*
 * Patch addressed to a representative, whose RepresentativeId is built from the user id and the
 * organization id.
 */
using System;
using Kontur.Rest.Filter;

namespace Portal.Requisites
{
	public sealed class PatchRepresentativeRequest : PatchRequest
	{
		public PatchRepresentativeRequest(Guid userId, Guid organizationId, PatchContent content, IFilter filter = null)
			: base(content, filter)
		{
			Id = new RepresentativeId(userId, organizationId);
		}

		public RepresentativeId Id { get; }
	}
}
