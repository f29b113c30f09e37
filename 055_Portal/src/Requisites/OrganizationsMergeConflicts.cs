/*
 * Conflicts from an organization merge. RepresentativeConflicts is the obsolete flat list of
 * requisites, while RepresentativeConflictsEx groups the conflicts by pair of user and
 * organization.
 */
using System.Collections.Generic;

namespace Portal.Requisites
{
	public class OrganizationsMergeConflicts
	{
		public IList<MergeConflict> OrganizationConflicts { get; set; }
		
		[System.Obsolete("Будет удалено после выката на любую ноду. Используй RepresentativeConflictsEx")]
		public IList<MergeConflict> RepresentativeConflicts { get; set; }
		
		public IList<RepresentativeConflict> RepresentativeConflictsEx { get; set; }
	}
}
