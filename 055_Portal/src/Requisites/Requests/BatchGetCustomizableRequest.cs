/*
 * Batch lookup that keeps the base class's rules for ids, filter and fields, and adds optional
 * flags for deleted records and alias handling; both flags stay null unless set.
 */
using System;
using System.Collections.Generic;
using Kontur.Rest.Filter;

namespace Portal.Requisites.Requests
{
	public class BatchGetCustomizableRequest : BatchGetRequest
	{
		public BatchGetCustomizableRequest(
			IList<Guid> ids,
			IFilter filter = null,
			IList<string> fields = null) : base(ids, filter, fields)
		{
                
		}
		
		public bool? IgnoreDeletedFlag { get; set; }
		
		public bool? IgnoreAliasHandling { get; set; }
	}
}
