/*
 * NHibernate mapping-by-code classes that tie docflows, documents, signatures, accounts,
 * organizations, authorities and failed-receipt records to their tables. MappingsProvider's scan
 * picks up every mapping class here, so a new one needs only a parameterless constructor. Each
 * class hierarchy shares one table, and a discriminator column holds each row's class name, set
 * with nameof, so renaming a class changes the value written for its rows. Ids are assigned, so
 * the code must set an entity's Id before saving it; NHibernate does not generate one. The two
 * helper classes keep discriminator columns and owned collections mapped the same way everywhere.
 */
using System;
using NHibernate;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Data.Subjects.Sfr;

namespace TelnoVik.LIT.KELite.Core.Service.NH.Mappings
{
    /// <summary>The column of a class hierarchy's table that holds each row's class name.</summary>
    internal static class ClassNameDiscriminator
    {
        /// <summary>
        /// Every row must carry its class name, and a name longer than 128 characters would not fit
        /// the column.
        /// </summary>
        public static Action<IDiscriminatorMapper> In(string column) =>
            m =>
                {
                    m.Column(column);
                    m.Length(128);
                    m.NotNullable(true);
                };
    }

    /// <summary>A collection that its owner keeps: the other side's column refers to the owner, saving and deleting go with it.</summary>
    internal static class OwnedCollection
    {
        public static Action<IBagPropertiesMapper<TOwner, TElement>> Keyed<TOwner, TElement>(string keyColumn, bool deleteOrphans) =>
            m =>
                {
                    m.Key(k => k.Column(keyColumn));
                    // Inverse means the collection does not write the key column. The element's
                    // own many-to-one does, so each element's back reference (for example
                    // Document.DC) must be set, or its key column is saved empty.
                    m.Inverse(true);
                    // Cascade.All saves, updates and deletes the elements together with the owner.
                    // With deleteOrphans, an element taken out of the collection is also deleted
                    // on flush; without it, the element's row stays.
                    m.Cascade(deleteOrphans ? Cascade.All | Cascade.DeleteOrphans : Cascade.All);
                };
    }

    /// <summary>
    /// Docflows: one table for every kind, the class name in DCType. A kind maps itself with
    /// <c>SubclassMapping&lt;TheDC&gt;</c> and <c>DiscriminatorValue(nameof(TheDC))</c>; its columns go to the same table.
    /// </summary>
    public class DCMapping : ClassMapping<DC>
    {
        public DCMapping()
        {
            Table("DCs");
            // DC itself has no discriminator value, so only its subclasses can have rows.
            Abstract(true);
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Discriminator(ClassNameDiscriminator.In("DCType"));
            Property(x => x.Status, m => m.NotNullable(true));
            Property(x => x.IsArchived, m => m.NotNullable(true));
            Property(x => x.IsRead, m => m.NotNullable(true));
            Property(x => x.CreateTime, m => m.NotNullable(true));
            Property(x => x.SendTime);
            Property(x => x.OperatorName);
            ManyToOne(x => x.Organization, m => m.Column("OrganizationId"));
            // DCId is also the column of Document.DC's many-to-one; the two must name the same
            // column, because that side writes it.
            Bag(x => x.Documents, OwnedCollection.Keyed<DC, Document>("DCId", true), r => r.OneToMany());
        }
    }

    /// <summary>Documents: one table for every kind, the class name in DocumentType; a kind maps itself as a docflow kind does.</summary>
    public class DocumentMapping : ClassMapping<Document>
    {
        public DocumentMapping()
        {
            Table("Documents");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            Discriminator(ClassNameDiscriminator.In("DocumentType"));
            // Document is concrete, so plain documents are stored with the discriminator value
            // "Document".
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
                    // The content blob is read only when the property is first used, so loading
                    // documents does not pull every file's bytes.
                    m.Lazy(true);
                });
            // A document's signatures are saved and deleted with it, and a signature removed from
            // the list is deleted.
            Bag(x => x.SignatureList, OwnedCollection.Keyed<Document, Signature>("DocumentId", true), r => r.OneToMany());
        }
    }

    public class CheckDocumentMapping : SubclassMapping<CheckDocument>
    {
        public CheckDocumentMapping()
        {
            // Errors and Warnings become columns of the Documents table. Other document kinds
            // leave them empty, so they must stay nullable.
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
            // The column name is given explicitly and differs in case from the property name.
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
            // Both organization lists are keyed by an AccountId column in their own tables.
            // Without orphan deletion, an organization taken out of a list keeps its row.
            Bag(x => x.Organizations, OwnedCollection.Keyed<Account, Organization>("AccountId", false), r => r.OneToMany());
            Bag(x => x.PfrOrganizationList, OwnedCollection.Keyed<Account, PFROrganization>("AccountId", false), r => r.OneToMany());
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
            // The text form of the registration numbers is stored in the RegNumbers column.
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
            Discriminator(ClassNameDiscriminator.In("InspectionType"));
            // Inspection is concrete, so plain authorities are stored with the discriminator value
            // "Inspection".
            DiscriminatorValue(nameof(Inspection));
            Property(x => x.InspectionCode);
            Property(x => x.Title);
        }
    }

    public class PFRInspectionMapping : SubclassMapping<PFRInspection>
    {
        public PFRInspectionMapping()
        {
            // These properties become columns of the Inspections table, empty for the rows of
            // other kinds.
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
            // SfrInspection's UpfrCode goes to its own column, SfrUpfrCode, so it does not share
            // the UpfrCode column that PFRInspection maps.
            Property(x => x.UpfrCode, m => m.Column("SfrUpfrCode"));
        }
    }
}

namespace TelnoVik.LIT.KELite.Core.Service.NH.Mappings
{
    public class BadDCInfoMapping : ClassMapping<BadDCInfo>
    {
        public BadDCInfoMapping()
        {
            Table("BadDCInfos");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            ManyToOne(x => x.Account, m => m.Column("AccountId"));
            Property(x => x.OrgId);
            Property(x => x.DocumentCirculationId);
            Property(x => x.GfvList);
            // The component is stored as two columns of BadDCInfos. NHibernate loads it as null
            // when both columns are null.
            Component(x => x.PackageInfoTypeMark, c =>
                {
                    c.Property(x => x.DCType, m => m.Column("PackageDCType"));
                    c.Property(x => x.Text, m => m.Column("PackageTypeText"));
                });
            // The transactions of a failed docflow are saved and deleted with it, and orphans are
            // removed.
            Bag(x => x.Transactions, OwnedCollection.Keyed<BadDCInfo, BadTransactionInfo>("BadDCInfoId", true), r => r.OneToMany());
        }
    }

    public class BadTransactionInfoMapping : ClassMapping<BadTransactionInfo>
    {
        public BadTransactionInfoMapping()
        {
            Table("BadTransactionInfos");
            Id(x => x.Id, m => m.Generator(Generators.Assigned));
            ManyToOne(x => x.BadDCInfo, m => m.Column("BadDCInfoId"));
            Property(x => x.TransactionName);
            Property(x => x.TransactionUserName);
            Property(x => x.PackageId);
            Property(x => x.PackageDateTime);
            Property(x => x.AttemptTime);
            Property(x => x.ExceptionType);
            // Exception message and data are mapped as large text, so long texts are not cut to a
            // default string column length.
            Property(x => x.ExceptionMessage, m => m.Type(NHibernateUtil.StringClob));
            Property(x => x.ExceptionData, m => m.Type(NHibernateUtil.StringClob));
        }
    }

    public class UnreceivedDocumentMapping : SubclassMapping<UnreceivedDocument>
    {
        public UnreceivedDocumentMapping()
        {
            DiscriminatorValue(nameof(UnreceivedDocument));
            ManyToOne(x => x.BadTransactionInfo, m =>
                {
                    m.Column("BadTransactionInfoId");
                    // NoLazy loads the transaction with the row itself instead of leaving a proxy,
                    // so the transaction can be read after the session is closed.
                    m.Lazy(LazyRelation.NoLazy);
                });
        }
    }

    public class DocumentStubMapping : SubclassMapping<TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.DocumentStub>
    {
        /// <summary>
        /// DocumentStub adds no columns. nameof of the qualified name gives just "DocumentStub",
        /// and that is the value its rows carry.
        /// </summary>
        public DocumentStubMapping() => DiscriminatorValue(nameof(TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.DocumentStub));
    }
}

namespace TelnoVik.LIT.KELite.Core.Service.NH.Mappings
{
    public class ProviderProtocolMapping : SubclassMapping<TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ProviderProtocol>
    {
        public ProviderProtocolMapping()
        {
            DiscriminatorValue(nameof(TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ProviderProtocol));
            // CheckResult becomes one more nullable column of its hierarchy's table.
            Property(x => x.CheckResult);
        }
    }
}
