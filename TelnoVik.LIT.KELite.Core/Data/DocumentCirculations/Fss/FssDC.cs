// TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss: the docflow of a report to the social insurance fund (ФСС),
// its documents and its status as its check and the fund's gateway and receipt come, each mapped beside its class.
using System.Collections.Generic;
using System.Linq;
using NHibernate.Mapping.ByCode.Conformist;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Tools.EnumDescription;

namespace TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss
{
    /// <summary>Where a report to the social insurance fund is. The search names some statuses in words of their own.</summary>
    public enum FssDCStatus
    {
        [EnumDescription("Не проверен")]
        Prepared = 0,
        [EnumDescription("Не проверен")]
        Created = Prepared,
        [EnumDescription("Проверен, есть ошибки")]
        Error = 1,
        [EnumDescription("Проверен, есть ошибки")]
        CheckedWithErrors = Error,
        [EnumDescription("Проверен, есть предупреждения")]
        Warning = 2,
        [EnumDescription("Проверен, есть предупреждения")]
        CheckedWithWarnings = Warning,
        [EnumDescription("Проверен, ошибок нет")]
        Ok = 3,
        [EnumDescription("Проверен, ошибок нет")]
        CheckedWithoutDefects = Ok,
        [EnumDescription("Отправлен")]
        Sent = 4,
        [EnumDescription("Отправлен")]
        SentWithPacket = Sent,
        [EnumDescription("Доставлен")]
        Delivered = 5,
        /// <summary>The fund's gateway took the report with a fault and did not deliver it.</summary>
        [EnumDescription("Не доставлен")]
        NotDelivered = 6,
        [EnumDescription("Не доставлен")]
        AcceptedFault = NotDelivered,
        [EnumDescription("Принят")]
        Accepted = 7,
        [EnumDescription("Не принят")]
        NotAccepted = 8,
        [EnumDescription("Не принят")]
        Rejected = NotAccepted
    }

    /// <summary>The result of checking a report (or a bunch, its ParentDocument), as the windows show it.</summary>
    public interface ICheckDocument : IDocument
    {
        /// <summary>How many errors the check found; null when its protocol did not say.</summary>
        int? Errors { get; }
        int? Warnings { get; }
    }

    /// <summary>A report to the social insurance fund: its organization and status.</summary>
    public interface IFssDC : IDC
    {
        new FssDCStatus Status { get; }
        FssReportDocument Report { get; }
    }

    public class FssDC : DC, IFssDC
    {
        public new static readonly Field StatusField = new Field(typeof(FssDC), nameof(Status), typeof(int));

        private static readonly Dictionary<FssDCStatus, DCUIStatus> UIStatuses = new Dictionary<FssDCStatus, DCUIStatus>
            {
                {FssDCStatus.Prepared, CommonDCUIStatuses.New},
                {FssDCStatus.Error, CommonDCUIStatuses.CheckedErrors},
                {FssDCStatus.Warning, CommonDCUIStatuses.CheckedWarnings},
                {FssDCStatus.Ok, CommonDCUIStatuses.CheckedOK},
                {FssDCStatus.Sent, CommonDCUIStatuses.Sent},
                {FssDCStatus.Delivered, CommonDCUIStatuses.Delivered},
                {FssDCStatus.NotDelivered, CommonDCUIStatuses.NotProcessed},
                {FssDCStatus.Accepted, CommonDCUIStatuses.Processed},
                {FssDCStatus.NotAccepted, CommonDCUIStatuses.NotProcessed}
            };

        public override DCType DCType => DCType.Fss;

        public virtual FssDCStatus StatusEnum
        {
            get => (FssDCStatus)Status;
            set => Status = (int)value;
        }

        FssDCStatus IFssDC.Status => StatusEnum;

        public virtual FssReportDocument Report => FindDocument<FssReportDocument>();

        public override DCUIStatus UIStatus => UIStatuses.TryGetValue(StatusEnum, out var status) ? status : CommonDCUIStatuses.New;

        /// <summary>Adds the document and moves the status by it: the check, the gateway's confirmation or error, the fund's receipt.</summary>
        public override void AddDocument(Document document)
        {
            base.AddDocument(document);
            var status = StatusBy(document);
            if (status.HasValue)
                StatusEnum = status.Value;
        }

        private FssDCStatus? StatusBy(Document document)
        {
            switch (document)
            {
            case CheckDocument check when check.Errors.HasValue && check.Warnings.HasValue:
                return check.Errors > 0 ? FssDCStatus.Error : check.Warnings > 0 ? FssDCStatus.Warning : FssDCStatus.Ok;
            case FssReportConfirmationDocument _:
                return FssDCStatus.Delivered;
            case FssErrorDocument _:
                return FssDCStatus.NotDelivered;
            case FssReceiptDocument _:
                return FssDCStatus.Accepted;
            case FssErrorReceiptDocument _:
                return FssDCStatus.NotAccepted;
            default:
                return null;
            }
        }
    }

    /// <summary>The report itself: the insurer's registration number in the fund and the period.</summary>
    public class FssReportDocument : Document
    {
        public FssReportDocument()
        {
            IsInitial = true;
            ContentType = ContentType.Standard;
            UserType = "Отчет";
        }

        /// <summary>The version of the report's form (its id in the classification).</summary>
        public virtual int Gfv { get; set; }
        public virtual string RegNumber { get; set; }
        /// <summary>The insurer's subordination code (код подчиненности).</summary>
        public virtual string SubordinateCode { get; set; }
        /// <summary>The correction's number; "0" for the first report of the period.</summary>
        public virtual string NumCorr { get; set; }
        public virtual System.DateTime? BeginPeriod { get; set; }
        public virtual System.DateTime? EndPeriod { get; set; }
        public virtual string PeriodDescription { get; set; }
    }

    /// <summary>The fund gateway's confirmation that the report is delivered.</summary>
    public class FssReportConfirmationDocument : Document
    {
        public FssReportConfirmationDocument()
        {
            UserType = "Квитанция шлюза";
        }
    }

    /// <summary>The fund gateway's message that the report could not be delivered.</summary>
    public class FssErrorDocument : Document
    {
        public FssErrorDocument()
        {
            UserType = "Сообщение об ошибке";
        }
    }

    /// <summary>The fund's receipt that it took the report in.</summary>
    public class FssReceiptDocument : Document
    {
        public FssReceiptDocument()
        {
            UserType = "Квитанция о приеме";
        }
    }

    /// <summary>The fund's receipt that it did not take the report in.</summary>
    public class FssErrorReceiptDocument : Document
    {
        public FssErrorReceiptDocument()
        {
            UserType = "Квитанция об отказе";
        }
    }

    public class FssDCMapping : SubclassMapping<FssDC>
    {
        public FssDCMapping() => DiscriminatorValue(nameof(FssDC));
    }

    public class FssReportDocumentMapping : SubclassMapping<FssReportDocument>
    {
        public FssReportDocumentMapping()
        {
            DiscriminatorValue(nameof(FssReportDocument));
            Property(x => x.RegNumber, m => m.Column("FssRegNumber"));
            Property(x => x.BeginPeriod, m => m.Column("FssBeginPeriod"));
            Property(x => x.EndPeriod, m => m.Column("FssEndPeriod"));
            Property(x => x.SubordinateCode, m => m.Column("FssSubordinateCode"));
            Property(x => x.NumCorr, m => m.Column("FssNumCorr"));
            Property(x => x.PeriodDescription, m => m.Column("FssPeriodDescription"));
            Property(x => x.Gfv, m => m.Column("FssGfv"));
        }
    }

    public class FssReportConfirmationDocumentMapping : SubclassMapping<FssReportConfirmationDocument>
    {
        public FssReportConfirmationDocumentMapping() => DiscriminatorValue(nameof(FssReportConfirmationDocument));
    }

    public class FssErrorDocumentMapping : SubclassMapping<FssErrorDocument>
    {
        public FssErrorDocumentMapping() => DiscriminatorValue(nameof(FssErrorDocument));
    }

    public class FssReceiptDocumentMapping : SubclassMapping<FssReceiptDocument>
    {
        public FssReceiptDocumentMapping() => DiscriminatorValue(nameof(FssReceiptDocument));
    }

    public class FssErrorReceiptDocumentMapping : SubclassMapping<FssErrorReceiptDocument>
    {
        public FssErrorReceiptDocumentMapping() => DiscriminatorValue(nameof(FssErrorReceiptDocument));
    }
}
