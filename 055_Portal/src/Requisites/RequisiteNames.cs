/*
 * Scans a type's public string constants by reflection and sorts their values into named groups,
 * according to the marker attributes on each constant. GetFromConstsOf is the only way to get an
 * instance, because the constructor is private. It starts with every collection empty and fills
 * them in one pass over the fields. The properties hand out the internal collections themselves
 * rather than copies.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#endregion

namespace Portal.Requisites
{
    internal class RequisiteNames
    {
        private readonly List<string> representativeRequisites;
        private readonly List<string> organizationRequisites;
        private readonly List<string> userRequisites;
        private readonly List<string> userGroupRequisites;
        private readonly List<string> organizationGroupRequisites;
        private readonly List<string> collectionRequisites;
        private readonly List<string> serviceBasedBaseRequisitesPrefixes;
        private readonly List<string> sessionRequisites;
        private readonly List<string> uniqueRequisites;
        /// <summary>
        /// The legal and individual-organization groups are hash sets, so a value added twice is
        /// kept once; the other groups are lists and keep duplicates.
        /// </summary>
        private readonly HashSet<string> legalOrganizationRequistes;
        private readonly HashSet<string> individualOrganizationRequisites;

        private RequisiteNames()
        {
            legalOrganizationRequistes = new HashSet<string>();
            individualOrganizationRequisites = new HashSet<string>();
            userRequisites = new List<string>();
            organizationRequisites = new List<string>();
            representativeRequisites = new List<string>();
            collectionRequisites = new List<string>();
            serviceBasedBaseRequisitesPrefixes = new List<string>();
            sessionRequisites = new List<string>();
            uniqueRequisites = new List<string>();
            userGroupRequisites = new List<string>();
            organizationGroupRequisites = new List<string>();
        }

        public static RequisiteNames GetFromConstsOf(Type type)
        {
            // GetFields without binding flags returns public fields. The filters narrow these to
            // string constants, since IsLiteral is true only for const fields and not for static
            // readonly ones.
            var requisiteConstants = type.GetFields()
                .Where(field => field.FieldType == typeof(string))
                .Where(field => field.IsPublic)
                .Where(field => field.IsStatic)
                .Where(field => field.IsLiteral);
            var result = new RequisiteNames();
            foreach (var requisiteConstant in requisiteConstants)
            {
                // The checks are independent ifs, not else-ifs, so a constant lands in every group
                // whose attribute it carries. In AuxiliaryRequisites, CreatedAt has five markers
                // and goes into five lists, while PasswordChangedDate has only User and goes into
                // userRequisites alone.
                var customAttributes = requisiteConstant.GetCustomAttributes();
                if (customAttributes.OfType<UserAttribute>().Any())
                    result.userRequisites.Add(requisiteConstant.GetValue(null).ToString());
                if (customAttributes.OfType<OrganizationAttribute>().Any())
                    result.organizationRequisites.Add(requisiteConstant.GetValue(null).ToString());
                if (customAttributes.OfType<UserGroupAttribute>().Any())
                    result.userGroupRequisites.Add(requisiteConstant.GetValue(null).ToString());
                if (customAttributes.OfType<OrganizationGroupAttribute>().Any())
                    result.organizationGroupRequisites.Add(requisiteConstant.GetValue(null).ToString());
                if (customAttributes.OfType<RepresentativeAttribute>().Any())
                    result.representativeRequisites.Add(requisiteConstant.GetValue(null).ToString());
                if (customAttributes.OfType<CollectionAttribute>().Any())
                    result.collectionRequisites.Add(requisiteConstant.GetValue(null).ToString());
                // Constants marked with ServicesAttribute are collected into the list for
                // service-based base requisite prefixes.
                if (customAttributes.OfType<ServicesAttribute>().Any())
                    result.serviceBasedBaseRequisitesPrefixes.Add(requisiteConstant.GetValue(null).ToString());
                if (customAttributes.OfType<UniqueRequisiteAttribute>().Any())
                    result.uniqueRequisites.Add(requisiteConstant.GetValue(null).ToString());
                if (customAttributes.OfType<LegalOrganizationRequisite>().Any())
                    result.legalOrganizationRequistes.Add(requisiteConstant.GetValue(null).ToString());
                if (customAttributes.OfType<IndividualOrganizationRequisite>().Any())
                    result.individualOrganizationRequisites.Add(requisiteConstant.GetValue(null).ToString());
                if (customAttributes.OfType<SessionAttribute>().Any())
                    result.sessionRequisites.Add(requisiteConstant.GetValue(null).ToString());
            }

            return result;
        }

        public IEnumerable<string> RepresentativeRequisites => representativeRequisites;

        public IEnumerable<string> OrganizationRequisites => organizationRequisites;

        public IEnumerable<string> UserRequisites => userRequisites;

        public IEnumerable<string> CollectionRequisites => collectionRequisites;
        public IEnumerable<string> ServiceBasedBaseRequisitesPrefixes => serviceBasedBaseRequisitesPrefixes;
        public IEnumerable<string> UniqueRequisites => uniqueRequisites;

        /// <summary>
        /// Exposed as ISet, so callers can test membership by hash lookup.
        /// </summary>
        public ISet<string> LegalOrganizationRequistes => legalOrganizationRequistes;

        public ISet<string> IndividualOrganizationRequisites => individualOrganizationRequisites;

        public IEnumerable<string> UserGroupRequisites => userGroupRequisites;
        public IEnumerable<string> OrganizationGroupRequisites => organizationGroupRequisites;
        public IEnumerable<string> SessionRequisites => sessionRequisites;
    }
}
