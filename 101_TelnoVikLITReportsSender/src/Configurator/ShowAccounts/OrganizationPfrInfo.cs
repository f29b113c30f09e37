/*
 * Immutable set of PFR details for one organization: id, registration status, registration
 * numbers, UPFR code, agreement number and date, and chief certificate. The full constructor fills
 * every field, while the short one records only an id and a single number. CreateCopy yields a
 * variant with new numbers, code and certificate. Equals and GetHashCode compare every field by
 * value, and the number array element by element.
 */
namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    using System;
    using System.Linq;

    using TelnoVik.LIT.Cryptography;

    public class OrganizationPfrInfo : IEquatable<OrganizationPfrInfo>
    {
        #region Constructors

        public OrganizationPfrInfo(Guid organizationId,
                                   bool needsRegistration,
                                   string whyNeedsRegistration,
                                   string[] regNumbers,
                                   string upfrCode,
                                   string pfrAgreementNumber,
                                   DateTime? pfrAgreementDate,
                                   Certificate pfrChiefCertificate)
        {
            OrganizationId = organizationId;
            NeedsRegistration = needsRegistration;
            WhyNeedsRegistration = whyNeedsRegistration;
            RegNumbers = regNumbers;
            UpfrCode = upfrCode;
            AgreementNumber = pfrAgreementNumber;
            AgreementDate = pfrAgreementDate;
            ChiefCertificate = pfrChiefCertificate;
        }

        /// <summary>
        /// Fields not set here keep their defaults: NeedsRegistration is false, and the strings,
        /// date and certificate are null. The single number, even a null one, becomes a one-element
        /// array, so this constructor never leaves RegNumbers null.
        /// </summary>
        public OrganizationPfrInfo(Guid organizationId, [CanBeNull] string regNumbers)
        {
            OrganizationId = organizationId;
            RegNumbers = new [] { regNumbers };
        }
		#endregion

		#region CopyConstructors

		/// <summary>
		/// Keeps the id, registration status and agreement data, and replaces only the numbers, the
		/// UPFR code and the chief certificate.
		/// </summary>
		public OrganizationPfrInfo CreateCopy(string[] regNumbers, string upfrCode, Certificate chiefCertificate)
	    {
		    return new OrganizationPfrInfo(OrganizationId, NeedsRegistration, WhyNeedsRegistration, regNumbers, upfrCode, AgreementNumber, AgreementDate, chiefCertificate);
	    }

		#endregion

		#region Properties

		public Guid OrganizationId { get; private set; }
        public bool NeedsRegistration { get; private set; }
        public string WhyNeedsRegistration { get; private set; }
        public string[] RegNumbers { get; private set; }

        public string UpfrCode { get; private set; }
        public string AgreementNumber { get; private set; }
        public DateTime? AgreementDate { get; private set; }
        public Certificate ChiefCertificate { get; private set; }

        #endregion Properties

        #region Methods

        public bool Equals(OrganizationPfrInfo other)
        {
            if(other == null)
            {
                return false;
            }
            if(ReferenceEquals(this, other))
            {
                return true;
            }
            // The number arrays must match in length and order, so ["1","2"] and ["2","1"] are
            // unequal. The nullable AgreementDate matches when both are null or both hold the same
            // value.
            return other.OrganizationId.Equals(OrganizationId) && other.NeedsRegistration.Equals(NeedsRegistration) && Equals(other.WhyNeedsRegistration, WhyNeedsRegistration) && other.RegNumbers.SequenceEqual(RegNumbers) && Equals(other.UpfrCode, UpfrCode) && Equals(other.AgreementNumber, AgreementNumber) && other.AgreementDate.Equals(AgreementDate) && Equals(other.ChiefCertificate, ChiefCertificate);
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
            // Exact type check, so instances of derived types never match.
            if(obj.GetType() != typeof(OrganizationPfrInfo))
            {
                return false;
            }
            return Equals((OrganizationPfrInfo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each field is folded in as result * 397 XOR its hash, with null fields
                // contributing 0; the fields are the same ones Equals compares.
                int result = OrganizationId.GetHashCode();
                // Worked example: if OrganizationId hashes to h, a false NeedsRegistration (hash
                // 0) gives h * 397 ^ 0 = h * 397, and a true one (hash 1) gives h * 397 ^ 1.
                result = (result * 397) ^ NeedsRegistration.GetHashCode();
                result = (result * 397) ^ (WhyNeedsRegistration != null ? WhyNeedsRegistration.GetHashCode() : 0);
                // The hash of the numbers array is built from its elements in order, as Equals compares them.
                result = (result * 397) ^ (RegNumbers != null ? RegNumbers.Aggregate(0, (h, n) => unchecked((h * 397) ^ (n != null ? n.GetHashCode() : 0))) : 0);
                result = (result * 397) ^ (UpfrCode != null ? UpfrCode.GetHashCode() : 0);
                result = (result * 397) ^ (AgreementNumber != null ? AgreementNumber.GetHashCode() : 0);
                // An absent date contributes 0, the same as a null reference field.
                result = (result * 397) ^ (AgreementDate.HasValue ? AgreementDate.Value.GetHashCode() : 0);
                result = (result * 397) ^ (ChiefCertificate != null ? ChiefCertificate.GetHashCode() : 0);
                return result;
            }
        }
		#endregion
	}
}
