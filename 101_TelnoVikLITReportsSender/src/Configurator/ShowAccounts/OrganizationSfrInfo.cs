namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    using System;

    using TelnoVik.LIT.Cryptography;

    /// <summary>The certificate an organization signs its reports to the social fund with.</summary>
    public class OrganizationSfrInfo : IEquatable<OrganizationSfrInfo>
    {
        public OrganizationSfrInfo(Certificate certificate)
        {
            Certificate = certificate;
        }

        public Certificate Certificate { get; }

        /// <summary>
        /// Equal when the certificates are equal by Certificate's own Equals. Two null certificates
        /// count as equal.
        /// </summary>
        public bool Equals(OrganizationSfrInfo other)
        {
            return other != null && Equals(other.Certificate, Certificate);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as OrganizationSfrInfo);
        }

        public override int GetHashCode()
        {
            // A null certificate hashes to 0, so infos that are equal without a certificate share
            // a hash.
            return Certificate == null ? 0 : Certificate.GetHashCode();
        }
    }
}
