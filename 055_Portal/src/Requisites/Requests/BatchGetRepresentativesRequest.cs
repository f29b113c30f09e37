/*
 * Immutable batch lookup of representatives by id, with an optional filter, field list and
 * override for the deleted flag.
 */
using System;
using System.Collections.Generic;
using Kontur.Rest.Filter;

namespace Portal.Requisites.Requests
{
	public class BatchGetRepresentativesRequest
	{
		public BatchGetRepresentativesRequest(
			IList<RepresentativeId> ids,
			IFilter filter = null,
			IList<string> fields = null,
			bool? ignoreDeletedFlag = null)
		{
			// A null or empty id list throws ArgumentException, so every instance has at least one
			// id; the list is stored as given, not copied.
			if (ids == null || ids.Count == 0)
				throw new ArgumentException("Ids list cannot be null or empty");
                
			Ids = ids;
			Filter = filter;
			Fields = fields;
			IgnoreDeletedFlag = ignoreDeletedFlag;
		}
        
		public IList<RepresentativeId> Ids { get; }
		public IFilter Filter { get; }
		public IList<string> Fields { get; }
		public bool? IgnoreDeletedFlag { get; }
	}
}
