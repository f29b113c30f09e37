/*
 * Builds the program's container over a fresh folder in the temp directory and runs the database
 * updates before any test touches the database. The settings file in that folder points the
 * database at KELite.sdf under its Data folder. Tests write PFR bunch XML files in windows-1251
 * and group and validate them with IPfrBunchGroupProcessor. They then turn the bunches into PFR
 * report docflows through PfrCore. A report's state is moved by loading it in a committed session
 * container and adding answer documents, and each test reads it back through the core's common
 * docflow access. Accounts are saved first wherever a report must be matched to an insurer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using RoboCore.V2.ObjectFactory;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.ContainerResolversConfigurators;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.PFRReport.PfrBunchesGrouping;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.Subjects.PFR;
using TelnoVik.LIT.KELite.Core.Service;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Core.Settings;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Pfr;
using TelnoVik.LIT.KELite.Tools.ApplicationLocations;
using Xunit;
using CoreFile = TelnoVik.LIT.Core.File;

namespace Tests.KELiteCore
{
    /// <summary>
    /// The core as the Reports sender builds it (the program's container set up on its folders and settings), on a
    /// temporary SQLite file prepared first; the docflows' tests run through it.
    /// </summary>
    public abstract class DocflowsCoreTestBase : IDisposable
    {
        /// <summary>
        /// A new folder for each test class instance holds the settings, data and logs. Dispose
        /// removes it recursively, so nothing from one test is left for the next.
        /// </summary>
        protected readonly string root = Path.Combine(Path.GetTempPath(), "kelite-docflows-" + Guid.NewGuid().ToString("N"));
        protected readonly Container container;

        protected DocflowsCoreTestBase()
        {
            // The settings file is written before the settings provider and the container are
            // built from it. Its DataSource puts the database file inside root, so Dispose deletes
            // the database along with everything else.
            var configuration = new ApplicationConfigurationLocation(Path.Combine(root, "Config"));
            var data = new ApplicationDataLocation(Path.Combine(root, "Data"));
            File.WriteAllText(configuration.CoreSettingFile.GetPath(),
                              $@"<?xml version=""1.0"" encoding=""utf-8""?>
<KELiteCoreSettings><MsSqlDbSetting><ServerType>MsSqlce</ServerType><DataSource>{Path.Combine(root, "Data", "KELite.sdf")}</DataSource></MsSqlDbSetting></KELiteCoreSettings>");
            var settingsProvider = new KELiteCoreSettingsProvider(configuration, data);
            container = KELiteContainerConfigurator.Create(settingsProvider, configuration, data, new ApplicationLogsLocation(Path.Combine(root, "Logs")));
            // Runs after the container exists, on the database setting that the provider has just
            // read, so every test starts on a prepared database.
            UpdatesRunner.Run(null, true, settingsProvider.Settings.MsSqlDbSetting);
        }

        public void Dispose()
        {
            // The container is disposed before the folder is deleted, since the database file
            // lives in that folder.
            container.Dispose();
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        /// <summary>
        /// Resolves a factory and calls it on every access; the tests never keep a core of their
        /// own but ask for one each time.
        /// </summary>
        protected IKELiteCore Core => container.Get<Func<IKELiteCore>>()();

        /// <summary>An account with its head organization "Ромашка" and the organization's pension fund record of the registration number.</summary>
        protected Account SaveAccount(string inn, string regNumber)
        {
            // The login is derived from the INN, e.g. "buh-7701234567". Two accounts saved in one
            // test with different INNs therefore get different logins.
            var account = new Account {Title = "Бухгалтер", Login = "buh-" + inn, ServerName = "kelite.local"};
            var organizationId = Guid.NewGuid();
            account.AddOrganization(new Organization
                {
                    OrganizationId = organizationId, Inn = inn, Kpp = "770101001", Title = "Ромашка", IsHead = true, Okpo = "12345678", StatInspection = "4500",
                    FssRegNumber = "7701000001"
                });
            // The PFR record shares organizationId, INN and KPP with the head organization. A
            // report's insurer is expected to match both the registration number and the INN, as
            // the second test shows when only the INN differs.
            account.PfrOrganizationList.Add(new PFROrganization
                {
                    Account = account, OrganizationId = organizationId, Inn = inn, Kpp = "770101001", Title = "Ромашка", RegNumbers = new[] {regNumber}, UpfrCode = "087-101"
                });
            // Saved in a committed session container, so the account is stored before the core is
            // asked to find it.
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                session.Get<INHibernateService>().SaveOrUpdate(account);
            return account;
        }

        protected string WriteFile(string name, string content, Encoding encoding)
        {
            // Files sit directly in root, so writing the same name twice overwrites the earlier
            // file, as the second NotABunch call in the first test does.
            var path = Path.Combine(root, name);
            File.WriteAllBytes(path, encoding.GetBytes(content));
            return path;
        }

        /// <summary>Changes the docflow in a committed session container, as the program's jobs do when the service's answers come.</summary>
        protected void Change<T>(Guid id, Action<T> change) where T : DC
        {
            // The entity is loaded and changed in one session. Later reads through the core expect
            // to see the change, so each call relies on the container committing when it is
            // disposed.
            using (var session = container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                change(session.Get<INHibernateService>().Get<T>(id));
        }
    }

    /// <summary>The pension fund's reports through the core: bunch files made by hand in the PFR format the DOM reads.</summary>
    public class PfrDocflowsTests : DocflowsCoreTestBase
    {
        /// <summary>
        /// The insurer's registration number, used by default in the bunches and in the saved
        /// account's PFR record.
        /// </summary>
        private const string RegNumber = "087-101-000001";


        /// <summary>A bunch of the 7th PFR format: the batch's inventory of one document of the type, its insurer and period (2nd quarter of 2014).</summary>
        private string Bunch(string name, string documentType, int number, string regNumber = RegNumber, string inn = "7701234567")
        {
            // The number is padded to five digits, e.g. 1 gives "00001", both in the file name
            // inside the XML and in НомерПачки. The bytes are written in windows-1251 to match the
            // declaration. Quarter 2 of 2014 is expected to give a period finishing on 30 June
            // 2014, shown as "полугодие 2014".
            return WriteFile(name,
                "<?xml version=\"1.0\" encoding=\"windows-1251\"?><ФайлПФР>" +
                $"<ИмяФайла>PFR-700-Y-2014-ORG-{regNumber}-DCK-{number:00000}-DPT-000000-DCK-00000.XML</ИмяФайла>" +
                $"<ПачкаВходящихДокументов><ВХОДЯЩАЯ_ОПИСЬ><СоставительПачки><НалоговыйНомер><ИНН>{inn}</ИНН><КПП>770101001</КПП></НалоговыйНомер>" +
                $"<НаименованиеОрганизации>ООО Ромашка</НаименованиеОрганизации><РегистрационныйНомер>{regNumber}</РегистрационныйНомер></СоставительПачки>" +
                $"<НомерПачки><Основной>{number:00000}</Основной></НомерПачки><СоставДокументов><Количество>1</Количество><НаличиеДокументов>" +
                $"<ТипДокумента>{documentType}</ТипДокумента><Количество>1</Количество></НаличиеДокументов></СоставДокументов>" +
                "<ОтчетныйПериод><Квартал>2</Квартал><Год>2014</Год></ОтчетныйПериод></ВХОДЯЩАЯ_ОПИСЬ></ПачкаВходящихДокументов></ФайлПФР>",
                Encoding.GetEncoding(1251));
        }

        /// <summary>
        /// Passing another regNumber or inn makes a bunch of a different insurer, or one whose INN
        /// no saved account has.
        /// </summary>
        private string Rsv1(int number, string regNumber = RegNumber, string inn = "7701234567") =>
            Bunch($"rsv1-{number}.xml", "РАСЧЕТ_ПО_СТРАХОВЫМ_ВЗНОСАМ_НА_ОПС_И_ОМС_ПЛАТЕЛЬЩИКАМИ_ПРОИЗВОДЯЩИМИ_ВЫПЛАТЫ_ФЛ_2014", number, regNumber, inn);

        /// <summary>
        /// A section 6 bunch, which the tests expect to be accepted only together with an RSV-1
        /// bunch.
        /// </summary>
        private string Rsv1Section6(int number) => Bunch($"rsv1-6-{number}.xml", "СВЕДЕНИЯ_О_СУММЕ_ВЫПЛАТ_И_СТРАХОВОМ_СТАЖЕ_ЗЛ", number);

        private string Adv1(int number) => Bunch($"adv1-{number}.xml", "АНКЕТА_ЗЛ", number);

        /// <summary>
        /// Plain UTF-8 text under the fixed name letter.txt, which the tests look for in problem
        /// messages and in the report's attachments.
        /// </summary>
        private string NotABunch() => WriteFile("letter.txt", "не пачка", Encoding.UTF8);

        [Fact]
        public void BunchFilesBecomeAReportOfTheirSetWhoseStatusMovesAsTheFundAnswers()
        {
            SaveAccount("7701234567", RegNumber);
            // Four files in this order: three bunches of the saved insurer, then one file that is
            // not a bunch. The group list is expected to follow this order.
            var files = new[] {Rsv1(1), Rsv1Section6(2), Adv1(3), NotABunch()}.Select(path => new CoreFile(path)).ToList();

            var processor = container.Get<IPfrBunchGroupProcessor>();
            var groups = processor.BuildGroups(files);
            // Runs on the groups BuildGroups returned; the assertions below read the group types
            // and problems it leaves on them.
            processor.ValidateGroups(groups);

            // The RSV-1 bunch and its section 6 are expected to form one combined report and the
            // questionnaire a single bunch. The text file is expected in a bad-file group whose
            // one problem names it.
            Assert.Equal(new[] {PfrBunchGroupType.CombinedReport, PfrBunchGroupType.SingleBunch, PfrBunchGroupType.CombinedReportWithBadFileOrFormAttribute},
                         groups.Select(group => group.GroupType).ToArray());
            var set = groups[0];
            Assert.Equal(new[] {"РСВ-1", "РСВ-1 (Раздел 6)"}, set.Items.Select(item => item.BunchDescriptorWithFile.PfrBunchDescriptor.FormName));
            Assert.Empty(set.Problems);
            Assert.Contains("letter.txt", groups[2].Problems.Single().Message);

            var pfrCore = Core.GetDCCore<PfrCore>();
            // Only the combined group's files become the report's bunches. The text file is
            // written again and passed as the report's attachment.
            var dc = pfrCore.CreateDCFromFiles(set.Items.Select(item => (IDocumentProxy)DocumentProxyFactory.Create(item.BunchDescriptorWithFile.File)),
                                               new[] {DocumentProxyFactory.Create(new CoreFile(NotABunch()))});

            // The bunches' form names are joined with ", " in bunch order. The insurer, the
            // organization and the PFR office all come from the account saved at the start.
            Assert.Equal("РСВ-1, РСВ-1 (Раздел 6)", dc.FormName);
            Assert.Equal(RegNumber, dc.PfrOrganization.RegNumbers.Single());
            Assert.Equal("Ромашка", dc.Organization.Title);
            Assert.Equal("087-101", dc.PfrInspection.UpfrCode);
            Assert.Equal(new DateTime(2014, 6, 30), dc.PeriodOtchFinish);
            Assert.Equal(new[] {"rsv1-1.xml", "rsv1-6-2.xml"}, dc.Bunches.Select(bunch => bunch.FileName));
            Assert.Equal("letter.txt", dc.Attachments.Single().FileName);
            Assert.Equal(CommonDCUIStatuses.New, dc.UIStatus);

            // A check with no errors and one warning on the first bunch is expected to turn the
            // report to HasWarnings.
            Change<PFRReportDC>(dc.Id, report => report.AddDocument(new CheckDocument {Errors = 0, Warnings = 1, ParentDocument = report.Documents.OfType<PFRBunchDocument>().First()}));
            Assert.Equal(PFRReportDCStatus.HasWarnings, ((IPFRReportDC)Core.DCCommonCore.GetDC(dc.Id)).StatusEnum);
            // Sent is set by hand, with a send time, as the report would stand before the fund's
            // answers come.
            Change<PFRReportDC>(dc.Id, report =>
                {
                    report.SendTime = DateTime.UtcNow;
                    report.StatusEnum = PFRReportDCStatus.Sent;
                });
            // An acknowledgement on a sent report is expected to show it as Delivered.
            Change<PFRReportDC>(dc.Id, report => report.AddDocument(new PFRReportAcknowledgementDocument()));
            Assert.Equal(CommonDCUIStatuses.Delivered, Core.DCCommonCore.GetDC(dc.Id).UIStatus);
            // An accepted protocol after the acknowledgement is expected to end in Recognized,
            // shown as Processed.
            Change<PFRReportDC>(dc.Id, report => report.AddDocument(new PFRReportProtocolDocument {Accepted = true}));

            var answered = (IPFRReportDC)Core.DCCommonCore.GetDC(dc.Id);
            Assert.Equal(PFRReportDCStatus.Recognized, answered.StatusEnum);
            Assert.Equal(CommonDCUIStatuses.Processed, answered.UIStatus);
        }

        [Fact]
        public void BadBunchesEndInTheErrorOfAddingAndAnUnknownInsurerInItsWarning()
        {
            var pfrCore = Core.GetDCCore<PfrCore>();
            var proxy = (Func<string, IDocumentProxy>)(path => DocumentProxyFactory.Create(new CoreFile(path)));

            // A text file given alone is refused as not being a PFR bunch.
            var notABunch = Assert.Throws<AddDocumentErrorException>(() => pfrCore.CreateDCFromFiles(new[] {proxy(NotABunch())}, new IFileDocumentProxy[0]));
            Assert.Contains("не является пачкой ПФР", notABunch.Message);
            // Two RSV-1 bunches with different registration numbers break two rules at once. The
            // exception's comment is expected to name both: different insurers, and more than one
            // RSV-1 bunch.
            var twoInsurers = Assert.Throws<AddDocumentErrorException>(() => pfrCore.CreateDCFromFiles(new[] {proxy(Rsv1(1)), proxy(Rsv1(2, "087-101-000002"))}, new IFileDocumentProxy[0]));
            Assert.Equal("Неверный комплект пачек.", twoInsurers.Message);
            Assert.Contains("разным страхователям", twoInsurers.Comment);
            Assert.Contains("больше одной пачки РСВ-1", twoInsurers.Comment);
            // Section 6 without its RSV-1 bunch is refused.
            var withoutItsMain = Assert.Throws<AddDocumentErrorException>(() => pfrCore.CreateDCFromFiles(new[] {proxy(Rsv1Section6(1))}, new IFileDocumentProxy[0]));
            Assert.Contains("только вместе с пачкой РСВ-1", withoutItsMain.Comment);

            // No account has been saved in this test yet, so a bunch with INN 7707654321 makes a
            // report with no PFR organization.
            var dc = pfrCore.CreateDCFromFiles(new[] {proxy(Rsv1(1, RegNumber, "7707654321"))}, new IFileDocumentProxy[0]);
            Assert.Null(dc.PfrOrganization);
            // With false the unknown insurer comes as a warning carrying INN and KPP joined by a
            // dash. With true the same case is an error.
            var warning = Assert.Throws<AddDocumentWarningException>(() => pfrCore.ReassignDCOrganization(dc, false));
            Assert.Equal(AddDocumentWarningType.InvalidOrganization, warning.WarningType);
            Assert.Equal("7707654321-770101001", warning.FindParam<string>(AdditionExceptionParams.OrganizationInnKpp));
            Assert.Throws<AddDocumentErrorException>(() => pfrCore.ReassignDCOrganization(dc, true));

            // Once an account with that INN and the same registration number is saved, reassigning
            // succeeds and the stored report gets its PFR organization.
            SaveAccount("7707654321", RegNumber);
            pfrCore.ReassignDCOrganization(dc, true);
            Assert.Equal("7707654321", ((IPFRReportDC)Core.DCCommonCore.GetDC(dc.Id)).PfrOrganization.Inn);
        }

        [Fact]
        public void ReportsAreListedByTheFiltersOfTheirSearch()
        {
            SaveAccount("7701234567", RegNumber);
            var pfrCore = Core.GetDCCore<PfrCore>();
            var proxy = (Func<string, IDocumentProxy>)(path => DocumentProxyFactory.Create(new CoreFile(path)));
            // Three reports are made: the RSV-1 set of the saved insurer, a questionnaire of the
            // same insurer, and an RSV-1 under 087-101-000009, which no saved account has.
            var set = pfrCore.CreateDCFromFiles(new[] {proxy(Rsv1(1)), proxy(Rsv1Section6(2))}, new IFileDocumentProxy[0]);
            var questionnaire = pfrCore.CreateDCFromFiles(new[] {proxy(Adv1(3))}, new IFileDocumentProxy[0]);
            pfrCore.CreateDCFromFiles(new[] {proxy(Rsv1(4, "087-101-000009"))}, new IFileDocumentProxy[0]);

            // The insurer filter drops the 000009 RSV-1 and the form pattern "РСВ%" drops the
            // questionnaire. The status, office and period filters are expected to hold for the
            // set, whose period lies within 1 January to 30 June 2014.
            var byInsurer = DbExpression.InExpression(PFRReportDC.PfrRegistrationNumberField, new[] {RegNumber});
            var byForm = DbExpression.FieldExpression(PFRBunchDocument.FormNameField, SqlOperator.Like, "РСВ%");
            var byStatus = DbExpression.InExpression(PFRReportDC.StatusField, new[] {PFRReportDCStatus.NotChecked, PFRReportDCStatus.IsChecking});
            var byOffice = DbExpression.FieldExpression(PFRInspection.UpfrCodeField, SqlOperator.Equals, "087-101");
            var byPeriod = DbExpression.LogicExpression(LogicOperator.And,
                                                        DbExpression.FieldExpression(PFRReportDC.PeriodOtchStartField, SqlOperator.GreaterThanOrEqual, new DateTime(2014, 1, 1)),
                                                        DbExpression.FieldExpression(PFRReportDC.PeriodOtchFinishField, SqlOperator.LessThanOrEqual, new DateTime(2014, 6, 30)));
            // The five filters are joined by And, and the search asks for at most 100 ids of PFR
            // docflows.
            var ids = Core.Find(DCType.Pfr, 100, DbExpression.LogicExpression(LogicOperator.And, byInsurer, byForm, byStatus, byOffice, byPeriod));

            Assert.Equal(new[] {set.Id}, ids);
            using (var session = container.Get<ISessionContainerFactory>().GetSessionContainer())
            {
                // With no id list and only the insurer filter, both reports of the saved insurer
                // come back, questionnaire first; that order is asserted.
                var descriptors = new PfrDescriptorsFactory().SelectAll(session.Get<INHibernateService>(), null, byInsurer).Cast<IPfrDCViewDescriptor>().ToList();
                Assert.Equal(new[] {questionnaire.Id, set.Id}, descriptors.Select(descriptor => descriptor.Id));
                var descriptor = descriptors[1];
                // The set's descriptor is expected to carry the joined form names, insurer,
                // office, organization, half-year period and INN.
                Assert.Equal(new[] {"РСВ-1, РСВ-1 (Раздел 6)", RegNumber, "087-101", "Ромашка", "полугодие 2014", "7701234567"},
                             new[] {descriptor.FormName, descriptor.PfrRegistrationNumber, descriptor.InspectionCode, descriptor.OrganizationTitle, descriptor.ReportingPeriod, descriptor.OrganizationInn});
                // A report not yet sent is expected to fall among the not-sent statuses and to be
                // sendable.
                Assert.Contains(descriptor.DCUIStatus, CommonDCUIStatuses.NotSentService);
                Assert.True(descriptor.CanSend);
            }
        }
    }
}
