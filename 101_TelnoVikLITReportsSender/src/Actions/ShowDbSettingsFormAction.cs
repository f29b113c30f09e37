/*
 * Opens the database connection settings form through the statically imported
 * DbSettingsApplication. It passes an empty argument array and the parent form as owner, and the
 * action keeps no state of its own.
 */
using TelnoVik.LIT.KELite.Core.DBSizeState;
using static TelnoVik.LIT.ReportsSender.Applications.StandartApplicationFactory;
using System.Windows.Forms;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    public class ShowDbSettingsFormAction : DialogMainFormAction
    {
        public ShowDbSettingsFormAction(Form parentForm, IEmbargoDetector embargoDetector)
            : base(parentForm, "&Параметры соединения с базой данных", "Запуск диалога для настройки соединения с базой данных", embargoDetector)
        {
        }

        protected override void ExecuteInternal()
        {
            DbSettingsApplication.ShowForm(new string[] { }, ParentForm);
        }
    }
}
