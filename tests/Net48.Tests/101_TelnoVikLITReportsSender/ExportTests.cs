using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.ReportsSender.Actions.ExportDC;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations;
using Xunit;
using Directory = TelnoVik.LIT.Core.Directory;

namespace Tests.ReportsSender
{
    /// <summary>A docflow's documents exported into the folder chosen, a folder an organization and one a docflow.</summary>
    public class ExportTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "kelite-export-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (System.IO.Directory.Exists(root))
                System.IO.Directory.Delete(root, true);
        }

        [Fact]
        public void ADocflowsDocumentsAreWrittenIntoTheFoldersOfItsOrganizationAndItself()
        {
            var dc = new StatReportDC {StatusEnum = StatReportDCStatus.New, Organization = new Organization {Inn = "7701234567", Kpp = "770101001", Okpo = "12345678", Title = "Ромашка"}};
            dc.AddDocument(new StatReportDocument {FileName = "p1.xml", FormName = "П-1", ContentType = ContentType.Standard, Content = Encoding.UTF8.GetBytes("<report />")});
            var settings = new ExportDCSettings(new Directory(root), new Dictionary<string, bool> {{"Отчет", true}}, true, false);

            new ExportDCCommand(settings, new ExportDCPathProvider(settings, new GUIRepresentationsFactory()), dc).Execute();

            var written = System.IO.Directory.GetFiles(root, "*", SearchOption.AllDirectories);
            Assert.Single(written);
            Assert.Equal(".xml", Path.GetExtension(written[0]));
            Assert.StartsWith("12345678", Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(written[0]))));
            Assert.Equal("<report />", File.ReadAllText(written[0]));
        }
    }
}
