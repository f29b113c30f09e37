/*
 * Checks that the main window's docflow list, narrowed by search words, shows every docflow again
 * once the words are cleared, even one that changed while hidden. The panel gets view settings
 * kept in a unique temporary file and a data provider on a notification bus. A page of three stat
 * report docflows serves as its parent provider. The settings file is deleted after the panel is
 * disposed.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data.Subjects;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.StatReport;
using TelnoVik.LIT.KELite.Core.Service.Notification;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Stat;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Presentation;
using TelnoVik.LIT.ReportsSender.Presentation.StatReportDCPresentation;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;
using TelnoVik.LIT.ReportsSender.Views.DCList;
using Xunit;

namespace Tests.ReportsSender
{
    /// <summary>The main window's list of docflows narrowed by the words typed above it.</summary>
    public class DCListPanelTests
    {
        /// <summary>
        /// A bare SynchronizationContext runs Send inline on the calling thread, so UI callbacks
        /// need no message loop.
        /// </summary>
        private readonly ISynchronizationContext uiContext = new SynchronizationContextWrapper(new SynchronizationContext());

        public DCListPanelTests()
        {
            TestDisplay.Ensure();
        }

        [Fact]
        public void ADocflowChangedWhileTheListIsNarrowedLeavesNoneHiddenOnceTheWordsAreCleared()
        {
            var factory = new StatReportDescriptorsFactory();
            var first = factory.Create(Report("Ромашка"));
            var second = factory.Create(Report("Ромашка"));
            var third = factory.Create(Report("Лютик"));
            var presentation = new StatReportDCPresentation();
            var settingsPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            using (var panel = new DCListPanel())
            {
                panel.DCListView.Initialize(new Settings(settingsPath, presentation));
                var provider = panel.InitDataProvider(new NotificationBus(), uiContext);
                panel.DCListView.SetPresentation(presentation);
                // Two docflows share the organization "Ромашка" and one has "Лютик", so the word
                // "Лютик" leaves exactly one row.
                var page = new Page(uiContext, first, second, third);
                provider.SetParentDataProvider(page);
                page.Rebuild();
                // The box of the words lies beside the list.
                var words = panel.DCListView.Parent.Controls.OfType<TextBox>().Single();
                words.Text = "Лютик";
                Assert.Equal(1, panel.DCListView.VirtualListSize);

                // The docflow changed here is one the words hide at this moment.
                page.Change(first);
                words.Text = string.Empty;

                // Ids are sorted on both sides, so only the set of docflows shown matters, not
                // their order.
                Assert.Equal(new[] {first.Id, second.Id, third.Id}.OrderBy(id => id), panel.DCListView.ItemsModel.Values.Select(dc => dc.Id).OrderBy(id => id));
            }
            // File.Delete does nothing if the file was never written.
            File.Delete(settingsPath);
        }

        private static StatReportDC Report(string organizationTitle) =>
            new StatReportDC {StatusEnum = StatReportDCStatus.New, Organization = new Organization {Title = organizationTitle}};

        /// <summary>The view settings with the default columns of the presentation given.</summary>
        private sealed class Settings : ViewSettingsProvider
        {
            private readonly IDCPresentation presentation;

            public Settings(string path, IDCPresentation presentation) : base(path, null, null)
            {
                this.presentation = presentation;
            }

            /// <summary>
            /// The default is one column group built from the presentation's own columns.
            /// </summary>
            protected override ViewSettings GetDefault() => new ViewSettings {ColumnGroups = new[] {new ColumnsSettingsList(presentation)}};

            /// <summary>
            /// Loaded settings are kept as they are.
            /// </summary>
            protected override void Correct(ViewSettings viewSettings)
            {
            }
        }
    }
}
