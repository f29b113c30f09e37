/*
 * Patch addressed to one user by id, with content and an optional filter.
 */
using System;
using Kontur.Rest.Filter;

namespace Portal.Requisites
{
	public sealed class PatchUserRequest : PatchRequest
	{
		public PatchUserRequest(Guid userId, PatchContent content, IFilter filter = null)
			: base(content, filter)
		{
			UserId = userId;
		}

		public Guid UserId { get; }
	}
}
