/*
 * Runs social fund, social insurance fund and statistics office docflows through the core that
 * DocflowsCoreTestBase provides. Each test saves an account, writes a report file with one of the
 * helpers and creates the docflow with that fund's core. It then adds the fund's answers through
 * Change and follows the status, and how searches and descriptors see the docflow. The helpers
 * differ in XML layout and encoding: UTF-8 for the social fund and windows-1251 for the other two.
 */
using System;
using System.Linq;
using System.Text;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.UIStatuses;
using TelnoVik.LIT.KELite.Core.Service.Container;
using TelnoVik.LIT.KELite.Core.Service.NH;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Core.Tool.AddDocumentWrapping;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Fss;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Sfr;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Stat;
using TelnoVik.LIT.KELite.Tools.Formats.Data;
using Xunit;

namespace Tests.KELiteCore
{
    /// <summary>
    /// Reports to the social fund, the social insurance fund and the statistics office through the core: report files
    /// made by hand in the formats the formats' readers read on the shipped classification.
    /// </summary>
    public class FundReportsTests : DocflowsCoreTestBase
    {
        /// <summary>
        /// The inn parameter defaults to the saved account's INN; passing another INN produces a
        /// report that no account can take.
        /// </summary>
        private string SfrReport(string inn = "7701234567") =>
            WriteFile("efs1.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><ЭДСФР><ЕФС-1 Год=\"2024\" Период=\"6\" ТипКорр=\"initial\">" +
                                  $"<Страхователь РегНомер=\"087-101-000001\" ИНН=\"{inn}\" КПП=\"770101001\" /></ЕФС-1></ЭДСФР>", Encoding.UTF8);

        private string FssReport() =>
            WriteFile("4fss.xml", "<?xml version=\"1.0\" encoding=\"windows-1251\"?><F4REPORT><TITLE REG_NUM=\"7701000001\" INN=\"7701234567\" KPP=\"770101001\" " +
                                  "NAME=\"ООО Ромашка\" YEAR_NUM=\"2024\" QUART_NUM=\"3\" NumCorr=\"0\" KPS_NUM=\"1\" /></F4REPORT>", Encoding.GetEncoding(1251));

        /// <summary>
        /// The statistics file is also reused as a file of the wrong kind for the social fund core.
        /// </summary>
        private string StatReport() =>
            WriteFile("p1.xml", "<?xml version=\"1.0\" encoding=\"windows-1251\"?><report code=\"0601012345678\" year=\"2024\" period=\"3\" okpo=\"12345678\" />",
                      Encoding.GetEncoding(1251));

        [Fact]
        public void SfrReportFileBecomesADocflowWhoseStatusMovesAsTheFundAnswers()
        {
            SaveAccount("7701234567", "087-101-000001");

            // The social fund core returns a result whose DC is used directly, with no check of an
            // exception.
            var dc = Core.GetDCCore<ISfrCore>().CreateDCFromFile(new FileDocumentProxy(SfrReport())).DC;

            var report = dc.GetReport();
            Assert.Equal(new[] {"087-101-000001", "ЕФС-1", "initial"}, new[] {report.SfrRegistrationNumber, report.FormName, report.CorrectionType});
            // Period 6 of 2024 is expected to span 1 January to 30 June; EndPeriod is compared by
            // date only, and .Value throws if it is null.
            Assert.Equal(new DateTime(2024, 1, 1), report.BeginPeriod);
            Assert.Equal(new DateTime(2024, 6, 30), report.EndPeriod.Value.Date);
            // UpfrCode is expected to be the first two hyphen-separated groups of the registration
            // number 087-101-000001.
            Assert.Equal("087-101", dc.SfrInspection.UpfrCode);
            Assert.Equal(SfrReportDCStatus.Unchecked, dc.Status);

            // Each Change stores one document, and the status is reread through the core: CheckOk
            // gives FormatOk, and an acknowledgement followed by a decline notice gives Rejected,
            // shown as NotProcessed.
            Change<SfrReportDC>(dc.Id, sfr => sfr.AddDocument(new ProviderProtocol {CheckResult = KELiteCheckResult.CheckOk}));
            Assert.Equal(SfrReportDCStatus.FormatOk, ((ISfrReportDC)Core.DCCommonCore.GetDC(dc.Id)).Status);
            Change<SfrReportDC>(dc.Id, sfr => sfr.AddDocument(new SfrReportAcknowledgementDocument()));
            Change<SfrReportDC>(dc.Id, sfr => sfr.AddDocument(new SfrReportDeclineNoticeDocument()));

            var declined = (ISfrReportDC)Core.DCCommonCore.GetDC(dc.Id);
            Assert.Equal(SfrReportDCStatus.Rejected, declined.Status);
            Assert.Equal(CommonDCUIStatuses.NotProcessed, declined.UIStatus);
            using (var session = container.Get<ISessionContainerFactory>().GetSessionContainer())
            {
                // Both conditions are ANDed and passed as the condition with null ids, so
                // SelectAll does the search itself; the declined docflow matches through its
                // Rejected status.
                var byRegNumber = DbExpression.InExpression(SfrReportDocument.PfrRegistrationNumberField, new[] {"087-101-000001"});
                var byStatus = DbExpression.InExpression(SfrReportDC.StatusField, new[] {SfrReportDCStatus.Accepted, SfrReportDCStatus.Rejected});
                var descriptor = (ISfrReportDCViewDescriptor)new SfrReportDescriptorsFactory()
                                                             .SelectAll(session.Get<INHibernateService>(), null, DbExpression.LogicExpression(LogicOperator.And, byRegNumber, byStatus)).Single();
                // OrganizationTitle is the saved organization's title, and InspectionCode repeats
                // the UpfrCode.
                Assert.Equal(new[] {"087-101-000001", "ЕФС-1", "087-101", "Ромашка"}, new[] {descriptor.SfrRegistrationNumber, descriptor.FormName, descriptor.InspectionCode, descriptor.OrganizationTitle});
            }
        }

        [Fact]
        public void SfrReportOfAnOrganizationNoAccountHasIsNotAdded()
        {
            SaveAccount("7701234567", "087-101-000001");

            // An INN that no account has makes creation throw NoSuitableAccountException, whose
            // Comment names that INN.
            var error = Assert.Throws<TelnoVik.LIT.KELite.Core.Data.AccountSelectors.Exceptions.NoSuitableAccountException>(() => Core.GetDCCore<ISfrCore>().CreateDCFromFile(new FileDocumentProxy(SfrReport("7707654321"))));
            Assert.Contains("7707654321", error.Comment);
            // A statistics file given to the social fund core is refused with an
            // AddDocumentErrorException thrown directly, not returned in a result.
            var notAReport = Assert.Throws<AddDocumentErrorException>(() => Core.GetDCCore<ISfrCore>().CreateDCFromFile(new FileDocumentProxy(StatReport())));
            Assert.Contains("не является отчетом в СФР", notAReport.Message);
        }

        [Fact]
        public void FssReportFileBecomesADocflowWhoseCheckAndReceiptMoveItsStatus()
        {
            SaveAccount("7701234567", "087-101-000001");
            // The FSS availability flag is expected to be set before any FSS docflow exists and
            // cleared right after the first one is created.
            Assert.True(container.Get<IFssAvailability>().Disabled);

            // This core is resolved by its class FssCore and returns the docflow itself.
            var dc = Core.GetDCCore<FssCore>().CreateDCFromFile(FssReport());

            Assert.False(container.Get<IFssAvailability>().Disabled);
            Assert.Equal(new[] {"7701000001", "4-ФСС", "0"}, new[] {dc.Report.RegNumber, dc.Report.FormName, dc.Report.NumCorr});
            Assert.Equal(new DateTime(2024, 3, 31), dc.Report.EndPeriod.Value.Date);
            Assert.Equal(FssDCStatus.Prepared, dc.Status);
            // The check document is parented to the report; zero errors with two warnings gives
            // the Warning status.
            Change<FssDC>(dc.Id, fss => fss.AddDocument(new CheckDocument {Errors = 0, Warnings = 2, ParentDocument = fss.Report}));
            var check = Core.DCCommonCore.GetDC(dc.Id).FindDocument<ICheckDocument>();
            Assert.Equal(2, check.Warnings);
            Assert.Equal(FssDCStatus.Warning, ((IFssDC)Core.DCCommonCore.GetDC(dc.Id)).Status);
            // A confirmation followed by a receipt gives Accepted, shown as Processed.
            Change<FssDC>(dc.Id, fss => fss.AddDocument(new FssReportConfirmationDocument()));
            Change<FssDC>(dc.Id, fss => fss.AddDocument(new FssReceiptDocument()));

            var accepted = (IFssDC)Core.DCCommonCore.GetDC(dc.Id);
            Assert.Equal(FssDCStatus.Accepted, accepted.Status);
            Assert.Equal(CommonDCUIStatuses.Processed, accepted.UIStatus);
            var descriptor = (IFssDCViewDescriptor)new FssDescriptorsFactory().Create(accepted);
            // ActualRegistrationNumber repeats REG_NUM, and SubordinateCode is expected to be the
            // KPS_NUM value 1.
            Assert.Equal(new[] {"7701000001", "1", "0"}, new[] {descriptor.ActualRegistrationNumber, descriptor.SubordinateCode, descriptor.NumCorr});
        }

        [Fact]
        public void StatReportFileBecomesADocflowWhoseStatusMovesAsTheOfficeAnswers()
        {
            SaveAccount("7701234567", "087-101-000001");

            // IStatCore takes a plain path and returns the docflow.
            var dc = Core.GetDCCore<IStatCore>().CreateDCFromFile(StatReport());

            var report = dc.GetReport();
            // Okud is expected to be the first seven characters of the code attribute
            // 0601012345678, and Okpo the okpo attribute.
            Assert.Equal(new[] {"12345678", "0601012", "П-1"}, new[] {report.Okpo, report.Okud, report.FormName});
            Assert.Equal(new DateTime(2024, 3, 1), report.BeginPeriod);
            Assert.Equal("4500", dc.StatInspection.TogsCode);
            Assert.Equal(StatReportDCStatus.New, dc.Status);
            // A CheckWarning protocol gives Warnings; a date confirmation, a delivery notice and a
            // version 2 rejection protocol then leave the status NotProcessed.
            Change<StatReportDC>(dc.Id, stat => stat.AddDocument(new StatReportProviderProtocolDocument {CheckResult = KELiteCheckResult.CheckWarning}));
            Assert.Equal(StatReportDCStatus.Warnings, ((IStatReportDC)Core.DCCommonCore.GetDC(dc.Id)).Status);
            Change<StatReportDC>(dc.Id, stat => stat.AddDocument(new StatReportDateConfirmationDocument()));
            Change<StatReportDC>(dc.Id, stat => stat.AddDocument(new StatReportDeliveryNotificationDocument()));
            Change<StatReportDC>(dc.Id, stat => stat.AddDocument(new StatReportProtocolV2RejectDocument()));

            Assert.Equal(StatReportDCStatus.NotProcessed, ((IStatReportDC)Core.DCCommonCore.GetDC(dc.Id)).Status);
            var byOffice = DbExpression.FieldExpression(StatInspection.TogsCodeField, SqlOperator.Equals, "4500");
            var byPeriod = DbExpression.FieldExpression(StatReportDocument.beginPeriodField, SqlOperator.GreaterThanOrEqual, new DateTime(2024, 1, 1));
            // The search filters the stored status for Rejected or Canceled and is still expected
            // to find this docflow, whose interface Status reads NotProcessed; all three
            // conditions are ANDed.
            var byStatus = DbExpression.InExpression(StatReportDC.StatusField, new[] {StatReportDCStatus.Rejected, StatReportDCStatus.Canceled});
            Assert.Equal(new[] {dc.Id}, Core.Find(DCType.Stat, 10, DbExpression.LogicExpression(LogicOperator.And, byOffice, byPeriod, byStatus)));
            using (var session = container.Get<ISessionContainerFactory>().GetSessionContainer())
            {
                // Here the descriptor is loaded by id with a null condition, the reverse of the
                // social fund query above.
                var descriptor = (IStatReportDCViewDescriptor)new StatReportDescriptorsFactory().SelectAll(session.Get<INHibernateService>(), new[] {dc.Id}, null).Single();
                Assert.Equal(new[] {"П-1", "12345678", "4500", "4500"}, new[] {descriptor.FormName, descriptor.Okpo, descriptor.InspectionCode, descriptor.OrgStatInspection});
                // After the rejection, the report is expected to be auto-archivable.
                Assert.True(descriptor.IsAutoArchivable);
            }
        }
    }
}
