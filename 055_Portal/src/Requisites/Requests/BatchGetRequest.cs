/*
 * Immutable batch lookup by GUIDs, with an optional filter and field list.
 */
using System;
using System.Collections.Generic;
using Kontur.Rest.Filter;

namespace Portal.Requisites.Requests
{
	public class BatchGetRequest
	{
		public BatchGetRequest(
			IList<Guid> ids,
			IFilter filter = null,
			IList<string> fields = null)
		{
			// Rejects null or empty ids with ArgumentException, and subclasses inherit this check.
			if (ids == null || ids.Count == 0)
				throw new ArgumentException("Ids list cannot be null or empty");
                
			Ids = ids;
			Filter = filter;
			Fields = fields;
		}
        
		public IList<Guid> Ids { get; }

		public IFilter Filter { get; }

		public IList<string> Fields { get; }
	}
}
