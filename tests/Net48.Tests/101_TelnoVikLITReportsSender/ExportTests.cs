/*
 * Checks exporting a stat report docflow's documents, once through the command directly and once
 * through the export dialog. The command test writes into a fresh temporary root and expects one
 * file two folders below it, under a folder named from the organization's Okpo. The dialog test
 * makes the root a file so the export must fail, pumps messages until the dialog reports it is
 * done, and expects the done label to stay hidden. Dispose removes the root whether it is a folder
 * or a file, since the second test leaves a file there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.ReportsSender.Actions.ExportDC;
using TelnoVik.LIT.ReportsSender.Gui.GUIRepresentations;
using TelnoVik.LIT.ReportsSender.Presentation.DCDocumentsOrders;
using Xunit;
using Directory = TelnoVik.LIT.Core.Directory;

namespace Tests.ReportsSender
{
    /// <summary>A docflow's documents exported into the folder chosen, a folder an organization and one a docflow.</summary>
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// The root is unique per instance, and xUnit makes one instance per test, so the two tests
        /// never share it.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "kelite-export-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (System.IO.Directory.Exists(root))
                System.IO.Directory.Delete(root, true);
            if (File.Exists(root))
                File.Delete(root);
        }

        [Fact]
        public void ADocflowsDocumentsAreWrittenIntoTheFoldersOfItsOrganizationAndItself()
        {
            var dc = new StatReportDC {StatusEnum = StatReportDCStatus.New, Organization = new Organization {Inn = "7701234567", Kpp = "770101001", Okpo = "12345678", Title = "Ромашка"}};
            dc.AddDocument(new StatReportDocument {FileName = "p1.xml", FormName = "П-1", ContentType = ContentType.Standard, Content = Encoding.UTF8.GetBytes("<report />")});
            var settings = new ExportDCSettings(new Directory(root), new Dictionary<string, bool> {{"Отчет", true}}, true, false);

            // The path provider works out the folders from the same settings the command is given.
            new ExportDCCommand(settings, new ExportDCPathProvider(settings, new GUIRepresentationsFactory()), dc).Execute();

            var written = System.IO.Directory.GetFiles(root, "*", SearchOption.AllDirectories);
            Assert.Single(written);
            Assert.Equal(".xml", Path.GetExtension(written[0]));
            // written[0] sits in the docflow's folder; its parent, the organization's folder, has
            // a name beginning with the Okpo "12345678".
            Assert.StartsWith("12345678", Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(written[0]))));
            Assert.Equal("<report />", File.ReadAllText(written[0]));
        }

        [Fact]
        public void AnExportThatFailsDoesNotSayTheDocumentsWereExported()
        {
            TestDisplay.Ensure();
            // The dialog keeps its choices in the program's folders.
            ProgramHome.Ensure();
            var dc = new StatReportDC {StatusEnum = StatReportDCStatus.New, Organization = new Organization {Inn = "7701234567", Kpp = "770101001", Okpo = "12345678", Title = "Ромашка"}};
            dc.AddDocument(new StatReportDocument {FileName = "p1.xml", FormName = "П-1", ContentType = ContentType.Standard, Content = Encoding.UTF8.GetBytes("<report />")});
            // The folder chosen is a file, so nothing can be written into it.
            File.WriteAllText(root, "");

            using (var dialog = new ExportDCDialog(new DCDocumentsOrderFactory(), new IDC[] {dc}))
            {
                dialog.Show();
                Find<TextBox>(dialog, "exportDirectoryTextBox").Text = root;
                Find<Button>(dialog, "exportButton").PerformClick();
                var doneButton = Find<Button>(dialog, "cancelExportButton");
                // The export finishes in its own time, so messages are pumped until the cancel
                // button reads "Готово", for at most 30 seconds; if it never does, the assert
                // below fails instead of the test hanging.
                var deadline = DateTime.UtcNow.AddSeconds(30);
                while (doneButton.Text != "Готово" && DateTime.UtcNow < deadline)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }

                Assert.Equal("Готово", doneButton.Text);
                // A failed export must not show the label saying the documents were exported.
                Assert.False(Find<Label>(dialog, "doneLabel").Visible);
                dialog.Close();
            }
        }

        /// <summary>
        /// Searches all nested controls by name; Single throws if none or several match.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();
    }
}
