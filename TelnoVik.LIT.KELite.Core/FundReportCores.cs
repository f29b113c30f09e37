// TelnoVik.LIT.KELite.Core: the cores of the reports to the social fund (СФР), the social insurance fund (ФСС) and
// the statistics offices (Росстат): a report file, read with the formats' readers on the program's classification,
// becomes the report's docflow for the organization it names.
using System;
using System.IO;
using System.Linq;
using Kontur.FormsClassification.Core;
using TelnoVik.Formats;
using TelnoVik.Formats.Fss;
using TelnoVik.Formats.Sfr;
using TelnoVik.Formats.Stat;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.AccountSelectors;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects.Sfr;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.Service.Notification.Events.DC;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.KELite.Core
{
    /// <summary>What the cores of the fund and statistics reports share: the session, the bus, the classification, the report's sending rule.</summary>
    public abstract class ReportCoreBase : IDCCore
    {
        private readonly ISessionContainerFactory sessionContainerFactory;
        private readonly INotificationBus notificationBus;
        private readonly IDCCommonCore dcCommonCore;
        private readonly Func<IClassificationProvider> classificationProvider;

        protected ReportCoreBase(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, IDCCommonCore dcCommonCore,
                                 Func<IClassificationProvider> classificationProvider)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
            this.notificationBus = notificationBus ?? throw new ArgumentNullException(nameof(notificationBus));
            this.dcCommonCore = dcCommonCore ?? throw new ArgumentNullException(nameof(dcCommonCore));
            this.classificationProvider = classificationProvider ?? throw new ArgumentNullException(nameof(classificationProvider));
        }

        public abstract DCType DCType { get; }

        /// <summary>A report not sent yet, not being checked, whose check found no errors unless they are ignored.</summary>
        public bool CanSend(IDC dc, bool ignoreCheckErrors) =>
            dc != null && dc.DCType == DCType && !dc.SendTime.HasValue && dc.UIStatus != Data.DocumentCirculations.UIStatuses.CommonDCUIStatuses.CheckProcessing &&
            (ignoreCheckErrors || dc.UIStatus != Data.DocumentCirculations.UIStatuses.CommonDCUIStatuses.CheckedErrors);

        protected IClassificationProvider Classification => classificationProvider();

        /// <summary>Reads the report file; a file the reader refuses ends in an error of adding with the reader's words.</summary>
        protected static T Read<T>(IFileDocumentProxy file, Func<Stream, T> read, string kindName) where T : class
        {
            try
            {
                using (var stream = new MemoryStream(file.Data.ReadAllBytes()))
                    return read(stream) ?? throw new DocumentFormatException($"Файл {file.FileName} не является {kindName}");
            }
            catch (DocumentFormatException exception)
            {
                throw new AddDocumentErrorException(exception.Message, $"Добавьте файл, подготовленный как {kindName}.", exception);
            }
        }

        /// <summary>Makes the docflow in a committed session container (the selector chooses the organization there), then tells the lists of it.</summary>
        protected IDC Create(Func<INHibernateService, ReportOrganizationSelector, DC> create)
        {
            Guid dcId;
            using (var sessionContainer = sessionContainerFactory.GetSessionCommitedContainer())
            {
                var nhibernateService = sessionContainer.Get<INHibernateService>();
                var dc = create(nhibernateService, new ReportOrganizationSelector(nhibernateService));
                nhibernateService.SaveOrUpdate(dc);
                dcId = dc.Id;
            }
            var created = dcCommonCore.GetDC(dcId);
            notificationBus.Notify(new DCCreatedEvent(created));
            return created;
        }

        protected static DateTime? Ticks(SfrDocument document, string name) =>
            long.TryParse(document.AdditionalProperties.FirstOrDefault(entry => entry.Key == name)?.Value, out var ticks) ? new DateTime(ticks) : (DateTime?)null;
    }

    /// <summary>The docflow an SFR report file made, with the report the reader read.</summary>
    public class SfrReportDCCreationResult
    {
        public SfrReportDCCreationResult(ISfrReportDC dc, SfrDocument report)
        {
            DC = dc ?? throw new ArgumentNullException(nameof(dc));
            Report = report ?? throw new ArgumentNullException(nameof(report));
        }

        public ISfrReportDC DC { get; }
        public SfrDocument Report { get; }
    }

    public interface ISfrCore : IDCCore
    {
        /// <summary>The docflow of the report file, for the organization of the report's INN and KPP.</summary>
        SfrReportDCCreationResult CreateDCFromFile(IFileDocumentProxy file);
    }

    public class SfrCore : ReportCoreBase, ISfrCore
    {
        public SfrCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, IDCCommonCore dcCommonCore, Func<IClassificationProvider> classificationProvider)
            : base(sessionContainerFactory, notificationBus, dcCommonCore, classificationProvider)
        {
        }

        public override DCType DCType => DCType.Sfr;

        public SfrReportDCCreationResult CreateDCFromFile(IFileDocumentProxy file)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));
            var classification = Classification;
            var report = Read(file, stream => new DocumentsFactory(classification).Create(stream, mode: DocumentsFactoryMode.LocalFlashWithFallback) as SfrDocument, "отчетом в СФР");
            string Property(string name) => report.AdditionalProperties.FirstOrDefault(entry => entry.Key == name)?.Value;
            var form = classification.Snapshot.Classification.Forms[report.Gfv];
            var dc = Create((nhibernateService, selector) =>
                {
                    var organization = selector.SelectByInnKpp(new InnKpp(Property("INN"), Property("KPP")));
                    var sfrDC = new SfrReportDC {Organization = organization, SfrInspection = FindOrAddSfrInspection(nhibernateService, organization.FindSuitablePfrOrganization()?.UpfrCode)};
                    sfrDC.AddDocument(new SfrReportDocument
                        {
                            FileName = file.FileName,
                            FormName = form?.ShortName,
                            Description = form?.Name,
                            PfrRegistrationNumber = Property("RegNumber"),
                            CorrectionType = Property("CorrectionType"),
                            BeginPeriod = Ticks(report, "AccountingPeriodBegin"),
                            EndPeriod = Ticks(report, "AccountingPeriodEnd"),
                            Content = file.Data.ReadAllBytes()
                        });
                    return sfrDC;
                });
            return new SfrReportDCCreationResult((ISfrReportDC)dc, report);
        }

        /// <summary>The fund's office of the code, kept as a new office when the program does not know it; null for no code.</summary>
        private static SfrInspection FindOrAddSfrInspection(INHibernateService nhibernateService, string upfrCode)
        {
            if (string.IsNullOrWhiteSpace(upfrCode))
                return null;
            var inspection = nhibernateService.GetAll<SfrInspection>().FirstOrDefault(known => known.UpfrCode == upfrCode);
            if (inspection != null)
                return inspection;
            inspection = new SfrInspection {UpfrCode = upfrCode, InspectionCode = upfrCode};
            nhibernateService.SaveOrUpdate(inspection);
            return inspection;
        }
    }

    public interface IStatCore : IDCCore
    {
        /// <summary>The docflow of the report file, for the organization of the report's OKPO.</summary>
        IStatReportDC CreateDCFromFile(string filePath);
    }

    public class StatCore : ReportCoreBase, IStatCore
    {
        public StatCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, IDCCommonCore dcCommonCore, Func<IClassificationProvider> classificationProvider)
            : base(sessionContainerFactory, notificationBus, dcCommonCore, classificationProvider)
        {
        }

        public override DCType DCType => DCType.Stat;

        public IStatReportDC CreateDCFromFile(string filePath)
        {
            var file = new FileDocumentProxy(filePath);
            var classification = Classification;
            var report = Read(file, stream => new StatDocumentFactory(classification).Create(stream), "отчетом в Росстат");
            return (IStatReportDC)Create((nhibernateService, selector) =>
                {
                    var organization = selector.SelectByOkpo(report.Okpo);
                    var dc = new StatReportDC {Organization = organization, StatInspection = FindOrAddStatInspection(nhibernateService, organization.StatInspection)};
                    dc.AddDocument(new StatReportDocument
                        {
                            FileName = file.FileName,
                            FormName = report.ShortFormName ?? report.Okud,
                            Description = report.FormName,
                            Okpo = report.Okpo,
                            Okud = report.Okud,
                            BeginPeriod = report.ReportingPeriod?.Begin,
                            EndPeriod = report.ReportingPeriod?.End,
                            PeriodDescription = report.PeriodDescription,
                            Content = file.Data.ReadAllBytes()
                        });
                    return dc;
                });
        }

        /// <summary>The office of the code, kept as a new office when the program does not know it; null for no code.</summary>
        private static StatInspection FindOrAddStatInspection(INHibernateService nhibernateService, string togsCode)
        {
            if (string.IsNullOrWhiteSpace(togsCode))
                return null;
            var inspection = nhibernateService.GetAll<StatInspection>().FirstOrDefault(known => known.TogsCode == togsCode);
            if (inspection != null)
                return inspection;
            inspection = new StatInspection {TogsCode = togsCode, InspectionCode = togsCode};
            nhibernateService.SaveOrUpdate(inspection);
            return inspection;
        }
    }

    public interface IFssCore : IDCCore
    {
        /// <summary>The docflow of the report file, for the organization of the report's INN and KPP.</summary>
        IFssDC CreateDCFromFile(string filePath);
    }

    public class FssCore : ReportCoreBase, IFssCore
    {
        public FssCore(ISessionContainerFactory sessionContainerFactory, INotificationBus notificationBus, IDCCommonCore dcCommonCore, Func<IClassificationProvider> classificationProvider)
            : base(sessionContainerFactory, notificationBus, dcCommonCore, classificationProvider)
        {
        }

        public override DCType DCType => DCType.Fss;

        public IFssDC CreateDCFromFile(string filePath)
        {
            var file = new FileDocumentProxy(filePath);
            var classification = Classification;
            var report = Read(file, stream => new FssDocumentsFactory(classification).Create(stream), "отчетом в ФСС");
            return (IFssDC)Create((nhibernateService, selector) =>
                {
                    var dc = new FssDC {Organization = selector.SelectByInnKpp(new InnKpp(report.Inn, report.Kpp))};
                    dc.AddDocument(new FssReportDocument
                        {
                            FileName = file.FileName,
                            FormName = report.ShortFormName,
                            Description = report.FormName,
                            RegNumber = report.RegNum,
                            SubordinateCode = report.KpsNum,
                            NumCorr = report.NumCorr,
                            PeriodDescription = report.PeriodDescription,
                            BeginPeriod = report.ReportingPeriod?.Begin,
                            EndPeriod = report.ReportingPeriod?.End,
                            Content = file.Data.ReadAllBytes()
                        });
                    return dc;
                });
        }
    }

    /// <summary>Whether the program shows the social insurance fund's reports.</summary>
    public interface IFssAvailability
    {
        bool Disabled { get; }
    }

    /// <summary>
    /// Reports to the social insurance fund are no longer added; the program shows them (and keeps their certificates)
    /// only while its database holds such reports from before.
    /// </summary>
    public class FssAvailability : IFssAvailability
    {
        private readonly ISessionContainerFactory sessionContainerFactory;

        public FssAvailability(ISessionContainerFactory sessionContainerFactory)
        {
            this.sessionContainerFactory = sessionContainerFactory ?? throw new ArgumentNullException(nameof(sessionContainerFactory));
        }

        public bool Disabled
        {
            get
            {
                using (var sessionContainer = sessionContainerFactory.GetSessionContainer())
                    return sessionContainer.Get<INHibernateService>().Find(DCType.Fss, 1, Service.NHibernateTools.DbExpression.True).Count == 0;
            }
        }
    }
}
