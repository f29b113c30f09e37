/*
 * Wraps an organization, with optional PFR data, and builds labelled display strings once in the
 * constructor; ToString yields the organization's title. Equality and hashing both go through the
 * wrapped organization, so holders built separately for the same organization compare equal and
 * hash alike.
 */
using System;
using System.Linq;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox
{
    public class OrganizationHolder : IEquatable<OrganizationHolder>
    {
        public OrganizationHolder([NotNull] IOrganization organization, [CanBeNull] IPFROrganization pfrOrg)
        {
            // The organization is required because every property and the hash code read from it.
            if (organization == null)
                throw new ArgumentNullException("organization");

            Organization = organization;
            InnKpp = string.Format("ИНН-КПП:  {0}", Organization.GetInnKpp());

            // Without PFR data the array is empty rather than null, so callers can enumerate it
            // directly.
            PfrRegNumbers = pfrOrg != null
                                ? pfrOrg.RegNumbers
                                : Enumerable.Empty<string>().ToArray();
            PfrRegNumbersToString = pfrOrg != null
                                        ? "Рег. номер:  " + TextHelper.Join("; ", PfrRegNumbers)
                                        : string.Empty;
            FssRegNumber = "Рег. номер: " + organization.FssRegNumber;
            Okpo = "ОКПО: " + Organization.Okpo;
        }

        public bool Equals(OrganizationHolder other)
        {
            // This goes through the == operator, which calls static object.Equals; that returns
            // false for a null argument without calling back into this method, so there is no
            // recursion.
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Equals(other.Organization, Organization);
        }

        public override string ToString()
        {
            return Title;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // An exact type match means an instance of a derived type never equals an
            // OrganizationHolder.
            if (obj.GetType() != typeof(OrganizationHolder))
                return false;
            return Equals((OrganizationHolder)obj);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals, which also compares only Organization.
            return Organization.GetHashCode();
        }

        public static bool operator ==(OrganizationHolder left, OrganizationHolder right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(OrganizationHolder left, OrganizationHolder right)
        {
            return !Equals(left, right);
        }

        public IOrganization Organization { get; private set; }
        public string InnKpp { get; private set; }
        public string[] PfrRegNumbers { get; private set; }
        public string PfrRegNumbersToString { get; private set; }
        public string FssRegNumber { get; private set; }
        public string Okpo { get; private set; }

        public string Title
        {
            get { return Organization.Title; }
        }
    }
}
