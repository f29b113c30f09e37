using System;
using Kontur.KELite.Api.Client.V1.Common.POCOs;

namespace Kontur.KELite.Api.Client.V1.Organizations.POCOs
{
    /// <summary>
    /// Pension fund requisites.
    /// </summary>
    public class PfrRequisites
    {
        /// <summary>
        /// An organization may hold several registration numbers.
        /// </summary>
        public string[] RegNumbers { get; set; }
        public string UpfrCode { get; set; }	// код регистрации ПФ
        public DateTime? AgreementDate { get; set; }	// дата договора
        public string AgreementNumber { get; set; }	// номер договора
        public CertificateDto ChiefCertificate { get; set; }
        public bool NeedsRegistration { get; set; } // признак того, что организация должна быть зарегистрирована в ПФР
        public string WhyNeedsRegistration { get; set; } // пояснение о том, почему организация обязана быть зарегистрирована в ПФР
    }
}
