/*
 * One page of typed search hits, plus the total count of matches.
 */
using System.Collections.Generic;

namespace Portal.Requisites.Responses
{
	public class SearchResponse<T>
	{
		public IList<T> FoundItems { get; set; }
		public int TotalCount { get; set; }
	}
}
