/*
 * Supplies group requisite names: base ones from BaseRequisites, which merges user-group and
 * organization-group names, and auxiliary ones from AuxiliaryRequisites.
 */
using System.Collections.Generic;

namespace Portal.Requisites
{
    internal class GroupNamesProvider : IRequisiteNamesProvider<Group>
    {
        public IEnumerable<string> EnumerateBaseRequisites()
        {
            return BaseRequisites.GetGroupRequisites();
        }

        public IEnumerable<string> EnumerateAuxiliaryRequisites()
        {
            return AuxiliaryRequisites.GetGroupRequisites();
        }
    }
}
