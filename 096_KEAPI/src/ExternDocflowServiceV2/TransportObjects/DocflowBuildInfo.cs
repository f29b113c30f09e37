/*
 * Data for building a docflow, generic over its description, so any IDocflowDescription type such
 * as StatReportDocflowDescription fills Description. SaveOnly and
 * DisableCertificateVerificationForSignatures are nullable bools, so null can be told apart from
 * false.
 */
using System;
using System.Collections.Generic;
using KE.API.ExternDocflowServiceV2.DocflowDescriptions;
using KE.API.ExternDocflowServiceV2.TransportObjects;
using KE.API.TransportObjects;

namespace KE.API.ExternDocflowServiceV2.TransportObjects
{
    public class DocflowBuildInfo<TDescription>
        : IHasAuo where TDescription : IDocflowDescription
    {
        public Guid AbonentId { get; set; }
        public Guid UserId { get; set; }
        public Guid OrganizationId { get; set; }
        
        public Guid Id { get; set; }
        public ExternDocFlowEnum Type { get; set; }
        
        public CertificateInfo Certificate { get; set; }
        public AdditionalCertificateInfo[] AdditionalCertificates { get; set; }
        
        public TDescription Description { get; set; }
        public IList<Document> Documents { get; set; }
        public bool? SaveOnly { get; set; }

        public bool? DisableCertificateVerificationForSignatures { get; set; }
        
        public Requisites Requisites { get; set; }
        
    }
}
