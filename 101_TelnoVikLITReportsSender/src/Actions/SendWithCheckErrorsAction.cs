/*
 * A send action that lets documents with check errors go too: it passes ignoreCheckErrors as true,
 * so enabling depends on each document's CanSendWithErrors.
 */
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.DBSizeState;
using TelnoVik.LIT.ReportsSender.Data;
using TelnoVik.LIT.ReportsSender.Views.DCList;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class SendWithCheckErrorsAction : SendActionBase
    {
        /// <summary>
        /// Same wiring as SendAction; only the labels and the true flag differ.
        /// </summary>
        public SendWithCheckErrorsAction([NotNull] ReportSenderCore reportSenderCore, [NotNull] DCListDataProvider dataProvider, [NotNull] LeftPanelPagesSwitcher leftPanelPagesSwitcher, DCType dcType, IEmbargoDetector embargoDetector)
            : base("Отправить, несмотря на ошибки", "Отправить, несмотря на ошибки", "Отправка выделенных документов, несмотря на ошибки", reportSenderCore, dataProvider, leftPanelPagesSwitcher, dcType, true, embargoDetector)
        {
        }
    }
}
