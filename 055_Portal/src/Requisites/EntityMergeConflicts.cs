/*
 * Conflicts found in an entity merge: those between requisites and those for each representative.
 */
using System.Collections.Generic;

namespace Portal.Requisites
{
	public class EntityMergeConflicts
	{
		public IList<MergeConflict> EntityConflicts { get; set; }
		public IList<RepresentativeConflict> RepresentativeConflicts { get; set; }
	}
}
