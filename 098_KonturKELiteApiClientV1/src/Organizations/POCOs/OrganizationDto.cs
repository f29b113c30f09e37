/*
 * Organization as exchanged by OrganizationsClient: id, tax codes, name, main-organization flag,
 * certificate, and per-agency requisite blocks. None of these properties is marked NotNull.
 */
using System;
using Kontur.KELite.Api.Client.V1.Common.POCOs;

namespace Kontur.KELite.Api.Client.V1.Organizations.POCOs
{
    public class OrganizationDto
    {
        public Guid Id { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string InnKppInnFl { get; set; }
        public string FullName { get; set; }
        public bool IsMainOrg { get; set; }
        public CertificateDto Certificate { get; set; }
        public StatRequisites StatRequisites { get; set; }
        public PfrRequisites PfrRequisites { get; set; }
        public SfrRequisites SfrRequisites { get; set; }
        public FssRequisites FssRequisites { get; set; }
    }
}
