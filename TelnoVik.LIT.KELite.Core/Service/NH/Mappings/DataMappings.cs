using NHibernate;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Data.Subjects.Sfr;

namespace TelnoVik.LIT.KELite.Core.Service.NH.Mappings
{
    /// <summary>
    /// Docflows: one table for every kind, the class name in DCType. A kind maps itself with
    /// <c>SubclassMapping&lt;TheDC&gt;</c> and <c>DiscriminatorValue(nameof(TheDC))</c>; its columns go to the same table.
    /// </summary>
    public class DCMapping : ClassMapping<DC>
    {
        public DCMapping()
        {
            Table("DCs");
            Abstract(true);
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Discriminator(m =>
                {
                    m.Column("DCType");
                    m.Length(128);
                    m.NotNullable(true);
                });
            Property(x => x.Status, m => m.NotNullable(true));
            Property(x => x.IsArchived, m => m.NotNullable(true));
            Property(x => x.IsRead, m => m.NotNullable(true));
            Property(x => x.CreateTime, m => m.NotNullable(true));
            Property(x => x.SendTime);
            ManyToOne(x => x.Organization, m => m.Column("OrganizationId"));
            Bag(x => x.Documents, m =>
                {
                    m.Key(k => k.Column("DCId"));
                    m.Inverse(true);
                    m.Cascade(Cascade.All | Cascade.DeleteOrphans);
                }, r => r.OneToMany());
        }
    }

    /// <summary>Documents: one table for every kind, the class name in DocumentType; a kind maps itself as a docflow kind does.</summary>
    public class DocumentMapping : ClassMapping<Document>
    {
        public DocumentMapping()
        {
            Table("Documents");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Discriminator(m =>
                {
                    m.Column("DocumentType");
                    m.Length(128);
                    m.NotNullable(true);
                });
            DiscriminatorValue(nameof(Document));
            ManyToOne(x => x.DC, m => m.Column("DCId"));
            ManyToOne(x => x.ParentDocument, m => m.Column("ParentDocumentId"));
            Property(x => x.FileName);
            Property(x => x.Description);
            Property(x => x.UserType);
            Property(x => x.FormName);
            Property(x => x.CreateTime, m => m.NotNullable(true));
            Property(x => x.ContentType, m => m.NotNullable(true));
            Property(x => x.IsInitial, m => m.NotNullable(true));
            Property(x => x.IsVisible, m => m.NotNullable(true));
            Property(x => x.IsExportable, m => m.NotNullable(true));
            Property(x => x.Content, m =>
                {
                    m.Type(NHibernateUtil.BinaryBlob);
                    m.Lazy(true);
                });
            Bag(x => x.SignatureList, m =>
                {
                    m.Key(k => k.Column("DocumentId"));
                    m.Inverse(true);
                    m.Cascade(Cascade.All | Cascade.DeleteOrphans);
                }, r => r.OneToMany());
        }
    }

    public class CheckDocumentMapping : SubclassMapping<CheckDocument>
    {
        public CheckDocumentMapping()
        {
            DiscriminatorValue(nameof(CheckDocument));
            Property(x => x.Errors);
            Property(x => x.Warnings);
        }
    }

    public class SignatureMapping : ClassMapping<Signature>
    {
        public SignatureMapping()
        {
            Table("Signatures");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            ManyToOne(x => x.Document, m => m.Column("DocumentId"));
            Property(x => x.SignatureTypeName, m => m.Column("signatureTypeName"));
            Property(x => x.CertificateData, m => m.Type(NHibernateUtil.BinaryBlob));
            Property(x => x.Content, m => m.Type(NHibernateUtil.BinaryBlob));
        }
    }

    public class AccountMapping : ClassMapping<Account>
    {
        public AccountMapping()
        {
            Table("Accounts");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Property(x => x.Title);
            Property(x => x.Login);
            Property(x => x.ServerName);
            Property(x => x.CertificateData, m => m.Type(NHibernateUtil.BinaryBlob));
            Property(x => x.MriCode);
            Property(x => x.GroupName);
            Property(x => x.Disabled, m => m.NotNullable(true));
            Property(x => x.AbonentId);
            Property(x => x.UserId);
            Property(x => x.PortalUserId);
            Bag(x => x.Organizations, m =>
                {
                    m.Key(k => k.Column("AccountId"));
                    m.Inverse(true);
                    m.Cascade(Cascade.All);
                }, r => r.OneToMany());
            Bag(x => x.PfrOrganizationList, m =>
                {
                    m.Key(k => k.Column("AccountId"));
                    m.Inverse(true);
                    m.Cascade(Cascade.All);
                }, r => r.OneToMany());
        }
    }

    public class OrganizationMapping : ClassMapping<Organization>
    {
        public OrganizationMapping()
        {
            Table("Organizations");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Property(x => x.OrganizationId);
            ManyToOne(x => x.Account, m => m.Column("AccountId"));
            Property(x => x.Inn);
            Property(x => x.Kpp);
            Property(x => x.Title);
            Property(x => x.Okpo);
            Property(x => x.StatInspection);
            Property(x => x.IsHead, m => m.NotNullable(true));
            Property(x => x.SignCertificateData, m => m.Type(NHibernateUtil.BinaryBlob));
            Property(x => x.FssRegNumber);
            Property(x => x.FssCertificateData, m => m.Type(NHibernateUtil.BinaryBlob));
            Property(x => x.SfrCertificateData, m => m.Type(NHibernateUtil.BinaryBlob));
        }
    }

    public class PFROrganizationMapping : ClassMapping<PFROrganization>
    {
        public PFROrganizationMapping()
        {
            Table("PfrOrganizations");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Property(x => x.OrganizationId);
            ManyToOne(x => x.Account, m => m.Column("AccountId"));
            Property(x => x.Inn);
            Property(x => x.Kpp);
            Property(x => x.Title);
            Property(x => x.RegNumbersText, m => m.Column("RegNumbers"));
            Property(x => x.UpfrCode);
            Property(x => x.AgreementNumber);
            Property(x => x.AgreementDateTime);
            Property(x => x.ChiefCertificateData, m => m.Type(NHibernateUtil.BinaryBlob));
            Property(x => x.NeedsRegistration, m => m.NotNullable(true));
            Property(x => x.WhyNeedsRegistration);
        }
    }

    /// <summary>Authorities: one table for every kind, the class name in InspectionType.</summary>
    public class InspectionMapping : ClassMapping<Inspection>
    {
        public InspectionMapping()
        {
            Table("Inspections");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Discriminator(m =>
                {
                    m.Column("InspectionType");
                    m.Length(128);
                    m.NotNullable(true);
                });
            DiscriminatorValue(nameof(Inspection));
            Property(x => x.InspectionCode);
            Property(x => x.Title);
        }
    }

    public class PFRInspectionMapping : SubclassMapping<PFRInspection>
    {
        public PFRInspectionMapping()
        {
            DiscriminatorValue(nameof(PFRInspection));
            Property(x => x.UpfrCode);
            Property(x => x.SubjectId);
        }
    }

    public class SfrInspectionMapping : SubclassMapping<SfrInspection>
    {
        public SfrInspectionMapping()
        {
            DiscriminatorValue(nameof(SfrInspection));
            Property(x => x.UpfrCode, m => m.Column("SfrUpfrCode"));
        }
    }
}
