/*
 * Supplies ViewSettings for the base SettingsProvider, with defaults and a correction pass tied to
 * the main form and the presentation factory. Correct fills missing or empty window settings from
 * the form's current view. It then reconciles each presentation's columns. A group absent from the
 * settings is created whole. Otherwise, default columns missing from the saved list are inserted
 * beside their default neighbours, and saved columns the presentation no longer has are dropped.
 */
using System.Linq;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Presentation;

namespace TelnoVik.LIT.ReportsSender.Settings.ViewSettings
{
    public class ViewSettingsProvider : SettingsProvider<ViewSettings>
    {
        public ViewSettingsProvider(string settingsPath, [NotNull] MainForm mainForm, [NotNull] IDCPresentationFactory presentationFactory)
            : base(settingsPath, true)
        {
            this.mainForm = mainForm;
            this.presentationFactory = presentationFactory;
        }

        protected override ViewSettings GetDefault()
        {
            return ViewSettings.GetDefault(mainForm, presentationFactory);
        }

        protected override void Correct(ViewSettings viewSettings)
        {
            if (viewSettings.FormSettings == null || viewSettings.FormSettings.IsEmpty())
                viewSettings.FormSettings = mainForm.GetSettingsFromView();

            foreach (var presentation in presentationFactory.GetAll())
            {
                CorrectPresentation(presentation, viewSettings);
            }
        }

        private static void CorrectPresentation(IDCPresentation presentation, ViewSettings settings)
        {
            string name = presentation.Name;
            if (!settings.HasColumns(name))
            {
                settings.AddColumns(name, new ColumnsSettingsList(presentation));
                return;
            }

            ColumnsSettingsList settingsColumns = settings.GetColumns(name);
            AddDefaultDefinitionsForAbsentColumns(settingsColumns, presentation);
            RemoveIrrelevantColumns(settingsColumns, presentation);
        }

        private static void AddDefaultDefinitionsForAbsentColumns(ColumnsSettingsList settingsColumns, IDCPresentation presentation)
        {
            // Example: with defaults A, B, C and saved columns A, C, B is missing, so InsertOrAdd
            // gets B with previous A and next C. At either end of the array, the absent neighbour
            // is passed as null.
            var defaultColumnSettings = presentation.DCListPresentation.ColumnsDefault.ToArray();
            for (int i = 0; i < defaultColumnSettings.Length; ++i)
            {
                var columnSettings = defaultColumnSettings[i];
                if (settingsColumns[columnSettings.Name] == null)
                {
                    string previousColumn = null;
                    string nextColumn = null;
                    if (i > 0 && defaultColumnSettings[i - 1] != null)
                        previousColumn = defaultColumnSettings[i - 1].Name;
                    if (i < defaultColumnSettings.Length - 1 && defaultColumnSettings[i + 1] != null)
                        nextColumn = defaultColumnSettings[i + 1].Name;
                    settingsColumns.InsertOrAdd(columnSettings, previousColumn, nextColumn);
                }
            }
        }

        private static void RemoveIrrelevantColumns(ColumnsSettingsList settingsColumns, IDCPresentation presentation)
        {
            var presentationColumns = presentation.DCListPresentation.Columns;
            // The loop only looks for an unknown column. On the first one found, Columns is
            // replaced with a filtered array and the method returns, so enumeration stops after
            // the reassignment. Example: saved A, X, C, with the presentation having A and C,
            // gives A, C.
            foreach (var column in settingsColumns.Columns)
            {
                if (!presentationColumns.ContainsKey(column.Name))
                {
                    settingsColumns.Columns = settingsColumns.Columns.Where(x => presentationColumns.ContainsKey(x.Name)).ToArray();
                    return;
                }
            }
        }

        [NotNull] private readonly MainForm mainForm;
        [NotNull] private readonly IDCPresentationFactory presentationFactory;
    }
}
