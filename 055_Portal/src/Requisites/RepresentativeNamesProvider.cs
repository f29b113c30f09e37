/*
 * Supplies representative requisite names by forwarding to the representative getters of
 * BaseRequisites and AuxiliaryRequisites, with no filtering.
 */
using System.Collections.Generic;

namespace Portal.Requisites
{
    internal class RepresentativeNamesProvider : IRequisiteNamesProvider<Representative>
    {
        public IEnumerable<string> EnumerateBaseRequisites()
        {
            return BaseRequisites.GetRepresentativeRequisites();
        }

        public IEnumerable<string> EnumerateAuxiliaryRequisites()
        {
            return AuxiliaryRequisites.GetRepresentativeRequisites();
        }
    }
}
