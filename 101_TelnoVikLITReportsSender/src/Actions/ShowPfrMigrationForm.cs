/*
 * Opens, from the main menu, the form for moving documents to the server. Both dependencies are
 * null-checked at construction. On execution it first submits the menu-open metric, then creates a
 * new form from the factory and shows it modally over the parent form.
 */
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.PfrMigrationForm;
using TelnoVik.LIT.ReportsSender.PfrMigrationForm.Metrics;
using System;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class ShowPfrMigrationForm : DialogMainFormAction
    {
        public ShowPfrMigrationForm(Form parentForm, IEmbargoDetector embargoDetector, [NotNull] IPfrMigrationFormFactory migrationFormFactory, [NotNull] IPfrMigrationMetricsSender metricsSender)
            : base(parentForm, "Перенос документов на сервер", "Перенос документов на сервер", embargoDetector)
        {
            this.migrationFormFactory = migrationFormFactory ?? throw new ArgumentNullException("migrationFormFactory");
            this.metricsSender = metricsSender ?? throw new ArgumentNullException("metricsSender");
        }

        protected override void ExecuteInternal()
        {
            // The metric is sent before the form is created, so it is recorded even if creating or
            // showing the form fails.
            metricsSender.SubmitOpenMigrationFormFromMainMenu();
            var form = migrationFormFactory.Create();
            form.ShowDialog(ParentForm);
        }

        private readonly IPfrMigrationFormFactory migrationFormFactory;
        private readonly IPfrMigrationMetricsSender metricsSender;
    }
}
