/*
 * Representative search limited to one entity id, optionally seeded with the paging, filter,
 * fields and sorting of another search request.
 */
using System;
using Portal.Common;

namespace Portal.Requisites.Requests
{
	public class SearchRepresentativeRequest : SearchRequest
	{
		public SearchRepresentativeRequest(Guid entityId, SearchRequest searchRequest = null, bool ignoreDeletedFlag = false)
		{
			EntityId = entityId;
			// The bool parameter defaults to false, so IgnoreDeletedFlag is never null right after
			// construction.
			IgnoreDeletedFlag = ignoreDeletedFlag;
			if (searchRequest != null)
			{
				Take = searchRequest.Take;
				Skip = searchRequest.Skip;
				// Fields and Filter are shared by reference with searchRequest, not copied.
				Fields = searchRequest.Fields;
				Filter = searchRequest.Filter;
				SortBy = searchRequest.SortBy;
				SortDirection = searchRequest.SortDirection;
			}
		}

		public Guid EntityId { get; }
        
		public bool? IgnoreDeletedFlag { get; set; }
	}
}
