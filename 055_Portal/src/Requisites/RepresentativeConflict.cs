/*
 * Conflicting requisites for one representative in a merge, identified by the primary and
 * secondary user ids and organization ids.
 */
using System;
using System.Collections.Generic;

namespace Portal.Requisites
{
	public class RepresentativeConflict
	{
		public Guid PrimaryUserId { get; set; }
		public Guid SecondaryUserId { get; set; }
		public Guid PrimaryOrganizationId { get; set; }
		public Guid SecondaryOrganizationId { get; set; }
        
		public IList<MergeConflict> ConflictedRequisites { get; set; }
	}
}
