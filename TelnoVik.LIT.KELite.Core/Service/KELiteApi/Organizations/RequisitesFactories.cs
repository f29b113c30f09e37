// TelnoVik.LIT.KELite.Core.Service.KELiteApi.Organizations: the requisites of an organization at the social funds as the
// KELite API takes them.
using Kontur.KELite.Api.Client.V1.Common.POCOs;
using Kontur.KELite.Api.Client.V1.Organizations.POCOs;
using TelnoVik.LIT.Cryptography;

namespace TelnoVik.LIT.KELite.Core.Service.KELiteApi.Organizations
{
    public interface IFssRequisitesFactory
    {
        FssRequisites Create(string registrationNumber, Certificate signCertificate);
    }

    public interface ISfrRequisitesFactory
    {
        SfrRequisites Create(Certificate signCertificate);
    }

    public class FssRequisitesFactory : IFssRequisitesFactory
    {
        /// <summary>
        /// The registration number is passed as it is. A null certificate leaves SignCertificate
        /// null.
        /// </summary>
        public FssRequisites Create(string registrationNumber, Certificate signCertificate) =>
            new FssRequisites {RegistrationNumber = registrationNumber, SignCertificate = ToDto(signCertificate)};

        /// <summary>
        /// Shared by both factories: a certificate goes to the API as its serialized raw data, and
        /// null stays null.
        /// </summary>
        internal static CertificateDto ToDto(Certificate certificate) => certificate == null ? null : new CertificateDto {RawData = certificate.Serialize()};
    }

    public class SfrRequisitesFactory : ISfrRequisitesFactory
    {
        /// <summary>
        /// Reuses the FSS conversion, so both kinds of requisites carry their certificate the same
        /// way.
        /// </summary>
        public SfrRequisites Create(Certificate signCertificate) => new SfrRequisites {SignCertificate = FssRequisitesFactory.ToDto(signCertificate)};
    }
}
