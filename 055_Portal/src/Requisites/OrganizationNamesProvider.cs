/*
 * Supplies organization requisite names: base ones from BaseRequisites, including legal and
 * individual ones, and auxiliary ones from AuxiliaryRequisites.
 */
using System.Collections.Generic;

namespace Portal.Requisites
{
    internal class OrganizationNamesProvider : IRequisiteNamesProvider<Organization>
    {
        public IEnumerable<string> EnumerateBaseRequisites()
        {
            return BaseRequisites.GetAllOrganizationsRequisites();
        }

        public IEnumerable<string> EnumerateAuxiliaryRequisites()
        {
            return AuxiliaryRequisites.GetOrganizationRequisites();
        }
    }
}
