/*
 * Covers three stages of adding report files. The first is choosing the left panel's docflow type
 * from the properties of the added files. The second is the analyzer telling a pension fund bunch
 * from a plain text file. The third is the adding window sending an addition event to the
 * reporting service. The last two tests run on a temporary core, whose container supplies the
 * analyzer, the command parts and the window, and they write their files next to its database
 * file. The event test saves an account first, drives the modal window with the shared timer
 * helper until its close button is enabled, and then flushes the API client before reading what
 * the service received.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.Manager;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.RichReporting;
using TelnoVik.LIT.KELite.Core.Utility;
using TelnoVik.LIT.ReportsSender.AddReports;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers;
using TelnoVik.LIT.ReportsSender.AddReports.FilesProcessors;
using TelnoVik.LIT.ReportsSender.AddReports.Tools;
using Tests.KELiteCore;
using Xunit;
using CoreFile = TelnoVik.LIT.Core.File;

namespace Tests.ReportsSender
{
    /// <summary>Report files added to the main window: the panel of their docflows chosen after they are added, the events of their adding.</summary>
    public class AddingFilesTests
    {
        [Fact]
        public void AddedFilesOfOneKindChooseThePanelOfItsDocflows()
        {
            var detector = new LeftPanelDCTypeDetector();

            // Two files of the same possible type give that type's panel.
            Assert.Equal(DCType.Fns, detector.TryDetect(new[] {Properties(PossibleDCType.Fns2016Report), Properties(PossibleDCType.Fns2016Report, "2")}));
            // A warrant file passed alongside does not stop the Stat panel from being chosen.
            Assert.Equal(DCType.Stat, detector.TryDetect(new[] {Properties(PossibleDCType.Stat), new FileProperties("warrant.xml", "Доверенность", PossibleDCType.Warrant, true)}));
            // A possible type and its panel need not share a name: Fns2017Submission gives
            // Fns534Submission.
            Assert.Equal(DCType.Fns534Submission, detector.TryDetect(new[] {Properties(PossibleDCType.Fns2017Submission)}));
            // Files of two different kinds give no panel.
            Assert.Null(detector.TryDetect(new[] {Properties(PossibleDCType.Stat), Properties(PossibleDCType.Sfr, "2")}));
            // Files that are Unknown or Unable give no panel either.
            Assert.Null(detector.TryDetect(new[] {Properties(PossibleDCType.Unknown), Properties(PossibleDCType.Unable, "2")}));
        }

        [Fact]
        public void APensionFundBunchIsTakenForAFundReportAndAFileOfNoFormatForNone()
        {
            using (var core = new TemporaryCore())
            {
                var folder = Path.GetDirectoryName(core.DatabaseFile);
                var bunch = Path.Combine(folder, "rsv1.xml");
                // The bytes are written in code page 1251, as the XML declaration says. On .NET
                // Framework that encoding is available without registering a provider.
                File.WriteAllBytes(bunch, Encoding.GetEncoding(1251).GetBytes(
                    "<?xml version=\"1.0\" encoding=\"windows-1251\"?><ФайлПФР><ИмяФайла>PFR-700-Y-2014-ORG-087-101-000001-DCK-00001-DPT-000000-DCK-00000.XML</ИмяФайла>" +
                    "<ПачкаВходящихДокументов><ВХОДЯЩАЯ_ОПИСЬ><СоставительПачки><НалоговыйНомер><ИНН>7701234567</ИНН><КПП>770101001</КПП></НалоговыйНомер>" +
                    "<НаименованиеОрганизации>ООО Ромашка</НаименованиеОрганизации><РегистрационныйНомер>087-101-000001</РегистрационныйНомер></СоставительПачки>" +
                    "<НомерПачки><Основной>00001</Основной></НомерПачки><СоставДокументов><Количество>1</Количество><НаличиеДокументов>" +
                    "<ТипДокумента>РАСЧЕТ_ПО_СТРАХОВЫМ_ВЗНОСАМ_НА_ОПС_И_ОМС_ПЛАТЕЛЬЩИКАМИ_ПРОИЗВОДЯЩИМИ_ВЫПЛАТЫ_ФЛ_2014</ТипДокумента><Количество>1</Количество>" +
                    "</НаличиеДокументов></СоставДокументов><ОтчетныйПериод><Квартал>2</Квартал><Год>2014</Год></ОтчетныйПериод></ВХОДЯЩАЯ_ОПИСЬ></ПачкаВходящихДокументов></ФайлПФР>"));
                var text = Path.Combine(folder, "note.txt");
                // A file with no report format in it, which the analyzer is expected to report as
                // Unable.
                File.WriteAllText(text, "не отчет");

                // The values are taken in the order the analyzer's result enumerates them, and the
                // asserts expect the bunch first and the text file second.
                var found = core.Container.Get<IFilesAnalyzer>().Analyze(new[] {new CoreFile(bunch), new CoreFile(text)}).Values.ToList();

                Assert.Equal(new[] {PossibleDCType.PfrReport, PossibleDCType.Unable}, found.Select(properties => properties.PossibleDCType).ToArray());
                // The form name expected for the document type listed in the bunch.
                Assert.Equal("РСВ-1", found[0].FormName);
            }
        }

        [Fact]
        public void AReportAddedSendsItsAdditionEventForItsAccount()
        {
            // The adding window is a Windows Forms window, so a display has to exist before the
            // window is created.
            TestDisplay.Ensure();
            // The service starts with an empty accounts list, and the core is pointed at the
            // service's root address.
            using (var service = new ReportingServer.ReportingServer(new JObject {["accounts"] = new JArray()}, 0))
            using (var core = new TemporaryCore(service.Root))
            {
                // The account is kept in the core's local database, with the service's root as its
                // server. Its head organization supplies the HeadOrganization value that is
                // checked at the end.
                var account = new Account {Title = "Бухгалтер", Login = "buh", ServerName = service.Root.ToString(), AbonentId = Guid.NewGuid(), UserId = Guid.NewGuid()};
                account.AddOrganization(new Organization {OrganizationId = Guid.NewGuid(), Inn = "7701234567", Kpp = "770101001", Title = "ООО Ромашка", IsHead = true});
                // Saved through a committed session container, so the account is in the database
                // before the accounts are read back below.
                using (var session = core.Container.Get<ISessionContainerFactory>().GetSessionCommitedContainer())
                    session.Get<INHibernateService>().SaveOrUpdate(account);
                // The file name carries the NO_NDS prefix together with the INN and KPP of the
                // organization saved above.
                var report = Path.Combine(Path.GetDirectoryName(core.DatabaseFile), "NO_NDS_7701_7702_7701234567770101001_20240420_A1B2.xml");
                // Encoded in code page 1251 like the pension fund bunch above.
                File.WriteAllBytes(report, Encoding.GetEncoding(1251).GetBytes(JobsTests.FnsReport("7701234567", "770101001")));
                // The container hands out a factory for the core, and it is called once here.
                var kelite = core.Container.Get<Func<IKELiteCore>>()();
                var accounts = core.Container.Get<IAccountUtility>().GetAccounts();
                var handlers = core.Container.Get<IAddDocumentExceptionHandlerSelectorFactory>().Create(kelite, accounts);
                // One command for a single report file, with the exception handler chosen for the
                // Fns docflow type.
                var command = new AddFnsReportDCCommand(kelite.GetDCCore<IFnsCore>(), core.Container.Get<IFnsReportConstraintsChecker>(), handlers.SelectFor(DCType.Fns),
                                                        new ReportFilesGroup(new CoreFile(report), PossibleDCType.Fns2016Report, "НДС"), core.Container.Get<IAddedFilesRemover>());
                // The batch id given to the window is expected back in the event's BatchID
                // variable.
                var batchId = Guid.NewGuid();

                using (var form = core.Container.Get<IAddDocumentForm2Factory>().Create(new List<IAddDCCommand> {command}, accounts, handlers, "ФНС", batchId))
                {
                    // The window is closed once its adding is over: its close button is enabled then.
                    var close = form.Controls.OfType<Button>().Single();
                    // The step keeps returning false until the close button is enabled. It then
                    // closes the window, which lets ShowDialog return.
                    ApplicationsTests.Drive(() => form.ShowDialog(), () =>
                        {
                            if (!close.Enabled)
                                return false;
                            form.Close();
                            return true;
                        });
                }

                // Flushed so that the events the client has queued reach the service before
                // Received is read.
                core.Container.Get<IReportingApiClientHolder>().Flush();
                // Single fails if the service received no addition event from ReportsSender, or
                // more than one.
                var added = service.Received["events"].Single(sent => (string)sent["Category"] == "ReportsSender" && (string)sent["Action"] == "Addition");
                Assert.Equal(new object[] {batchId.ToString(), account.AbonentId, "7701234567-770101001"},
                             new object[] {(string)added["Variables"]["BatchID"]["Value"], (Guid)added["AbonentId"], (string)added["HeadOrganization"]});
            }
        }

        /// <summary>
        /// Builds the properties of a file named after the given number, with a fixed form name and
        /// false as the last argument.
        /// </summary>
        private static IFileProperties Properties(PossibleDCType type, string name = "1") => new FileProperties(name + ".xml", "форма", type, false);
    }
}
