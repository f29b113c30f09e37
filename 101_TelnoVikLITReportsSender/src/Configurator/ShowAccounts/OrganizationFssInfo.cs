/*
 * Holds an FSS registration number together with its certificate. It provides value equality over
 * those two fields, so instances compare and hash by content.
 */
namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    using System;

    using TelnoVik.LIT.Cryptography;

    public class OrganizationFssInfo : IEquatable<OrganizationFssInfo>
    {
        #region Constructors

        public OrganizationFssInfo(string regNumber, Certificate certificate)
        {
            RegNumber = regNumber;
            Certificate = certificate;
        }

		#endregion

        #region Properties

        public string RegNumber { get; private set; }
        public Certificate Certificate { get; private set; }

		#endregion Properties

		#region Methods

		public bool Equals(OrganizationFssInfo other)
        {
            if(other == null)
            {
                return false;
            }
            if(ReferenceEquals(this, other))
            {
                return true;
            }
            // Both fields go through the static object.Equals, so two nulls count as equal and the
            // certificate type's own Equals decides whether certificates match.
            return Equals(other.RegNumber, RegNumber) && Equals(other.Certificate, Certificate);
        }

        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }
            if(ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact type check: an instance of a derived type never equals an OrganizationFssInfo.
            if(obj.GetType() != typeof(OrganizationFssInfo))
            {
                return false;
            }
            return Equals((OrganizationFssInfo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The fields are mixed by multiplying by 397 and XOR; unchecked lets the
                // multiplication wrap on overflow instead of throwing.
                return (Certificate.GetHashCode() * 397) ^ (RegNumber != null ? RegNumber.GetHashCode() : 0);
            }
        }

		#endregion
	}
}
