// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter: letters exchanged with an office of the pension
// fund (УПФР) under an insurer's registration number, with the insurer's acknowledgement of an incoming one.
using System;
using NHibernate.Mapping.ByCode;
using NHibernate.Mapping.ByCode.Conformist;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter
{
    /// <summary>Which way a letter of the pension fund goes.</summary>
    public enum PfrLetterDirection
    {
        /// <summary>From the insurer to the office.</summary>
        ToUpfr = 0,
        /// <summary>From the office to the insurer.</summary>
        FromUpfr = 1
    }

    /// <summary>A letter to or from an office of the pension fund.</summary>
    public interface IPfrLetterDC : ILetterDCBase, IPfrDC
    {
        PFRInspection PfrInspection { get; }
        PfrLetterDirection Direction { get; }
    }

    public class PfrLetterDC : LetterDCBase, IPfrLetterDC
    {
        public virtual PFRInspection PfrInspection { get; set; }
        public virtual string PfrRegistrationNumber { get; set; }
        public virtual PFROrganization PfrOrganizationRecord { get; set; }

        public virtual PfrLetterDirection Direction
        {
            get => IsIncoming ? PfrLetterDirection.FromUpfr : PfrLetterDirection.ToUpfr;
            set => IsIncoming = value == PfrLetterDirection.FromUpfr;
        }

        public virtual IPFROrganization PfrOrganization => PfrOrganizationRecord;

        public override IAccount Account => PfrOrganizationRecord?.Account ?? base.Account;
    }

    /// <summary>The description of a letter of the pension fund (its envelope) that goes with its text.</summary>
    public class PfrLetterDescriptionDocument : Document
    {
        public PfrLetterDescriptionDocument()
        {
            UserType = "Описание письма";
            IsVisible = false;
        }
    }

    /// <summary>The insurer's acknowledgement that it got an incoming letter of the office, and when.</summary>
    public class PfrLetterAcknowledgementDocument : Document
    {
        public PfrLetterAcknowledgementDocument()
        {
            UserType = "Подтверждение получения";
            ContentType = ContentType.TextUtf8;
        }

        public virtual DateTime ReceiveDateTime { get; set; }
    }

    public class PfrLetterDCMapping : SubclassMapping<PfrLetterDC>
    {
        public PfrLetterDCMapping()
        {
            DiscriminatorValue(nameof(PfrLetterDC));
            Property(x => x.PfrRegistrationNumber, m => m.Column("LetterPfrRegistrationNumber"));
            ManyToOne(x => x.PfrInspection, m =>
                {
                    m.Column("LetterPfrInspectionId");
                    m.Lazy(LazyRelation.NoLazy);
                });
            ManyToOne(x => x.PfrOrganizationRecord, m =>
                {
                    m.Column("LetterPfrOrganizationId");
                    m.Lazy(LazyRelation.NoLazy);
                });
        }
    }

    public class PfrLetterDescriptionDocumentMapping : SubclassMapping<PfrLetterDescriptionDocument>
    {
        public PfrLetterDescriptionDocumentMapping() => DiscriminatorValue(nameof(PfrLetterDescriptionDocument));
    }

    public class PfrLetterAcknowledgementDocumentMapping : SubclassMapping<PfrLetterAcknowledgementDocument>
    {
        public PfrLetterAcknowledgementDocumentMapping()
        {
            DiscriminatorValue(nameof(PfrLetterAcknowledgementDocument));
            Property(x => x.ReceiveDateTime);
        }
    }
}
