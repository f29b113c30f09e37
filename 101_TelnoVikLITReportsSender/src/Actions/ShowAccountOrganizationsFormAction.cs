/*
 * Menu action that opens the accounts and organizations form through the configurator runner, with
 * the parent form kept by DialogMainFormAction as owner. No document types are passed to the base,
 * and all the work is handed to the runner.
 */
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.Applications.Configurator;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class ShowAccountOrganizationsFormAction : DialogMainFormAction
    {
        private readonly IConfiguratorRunner configuratorRunner;

        public ShowAccountOrganizationsFormAction(Form parentForm, IConfiguratorRunner configuratorRunner, IEmbargoDetector embargoDetector)
            : base(parentForm, "&Пользователи и организации", "Запуск настроек реквизитов организаций", embargoDetector)
        {
            this.configuratorRunner = configuratorRunner;
        }

        protected override void ExecuteInternal()
        {
            configuratorRunner.ShowAccountsForm(ParentForm);
        }
    }
}
