/*
 * Archives and restores document circulations through ReportSenderCore, with optional prompts.
 * MoveToArchive keeps only archivable, not yet archived items. When asked, it warns about unread
 * ones and explains archiving while the database holds no archived circulation. MoveFromArchive
 * restores the archived part of a selection and then selects the items in the active list.
 * ArchiveAction uses it with prompts on, and AutoArchiveHelper uses it with prompts off.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Service.NHibernateTools;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.ReportsSender.Data;

namespace TelnoVik.LIT.ReportsSender.Actions
{
    internal class ArchiveHelper
    {
        private readonly ReportSenderCore reportSenderCore;
        private readonly LeftPanelPagesSwitcher leftPanelPagesSwitcher;

        public ArchiveHelper(ReportSenderCore reportSenderCore, LeftPanelPagesSwitcher leftPanelPagesSwitcher)
        {
            this.reportSenderCore = reportSenderCore;
            this.leftPanelPagesSwitcher = leftPanelPagesSwitcher;
        }

        /// <summary>
        /// An empty archivable subset returns before any prompt. When showDialogInfo is false,
        /// nothing is shown and the subset is archived directly.
        /// </summary>
        public void MoveToArchive(IList<IDCViewDescriptor> dcs, bool showDialogInfo)
        {
            var dcArchivableList = dcs.Where(dc => dc.IsArchivable).ToList();
            if (dcArchivableList.Count == 0)
                return;
            if (showDialogInfo)
            {
                // Example: five archivable items, two of them unread, give the longer prompt with
                // counts 5 and 2. One unread item gives the short question, and none skips
                // confirmation.
                var unreadCount = dcArchivableList.Count(dc => (!dc.IsRead));
                if (unreadCount == 1)
                {
                    if (MessageBox.Show("Архивировать непрочитанный документ?", "Архивирование документов",
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return;
                }
                else if (unreadCount > 1)
                {
                    if (MessageBox.Show(
                            string.Format(
                                "Вы уверены, что хотите перенести в архив документы в количестве {0} шт., из них непрочитанные: {1} шт.?",
                                dcArchivableList.Count, unreadCount), "Архивирование документов", MessageBoxButtons.YesNo, MessageBoxIcon.Question) !=
                        DialogResult.Yes)
                        return;
                }
                // Counts archived circulations in the database. Zero means nothing has been
                // archived yet, so this notice appears only before the first archiving.
                if (GetArchivedDCsCount() == 0)
                    MessageBox.Show("Выбранные документы будут перенесены в архивные. После этого их можно найти через поиск.",
                                "Архивирование документов", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Archivable items that are already archived are dropped here, so only active ones are
            // sent.
            reportSenderCore.MoveToArchive(Filter(dcArchivableList, false));
        }

        public void MoveFromArchive(IList<IDCViewDescriptor> dcs)
        {
            var dearchivedDCs = Filter(dcs, true);
            reportSenderCore.MoveFromArchive(dearchivedDCs);
            // The whole selection, not only the restored subset, is passed to the switcher.
            leftPanelPagesSwitcher.SelectActiveDCs(dcs);
            MessageBox.Show("Выбранные документы были восстановлены из архива в список активных", "Перенос из архива",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private long GetArchivedDCsCount()
        {
            return reportSenderCore.SelectCount(new[] { DC.IdField }, typeof(DC),
                                                DbExpression.FieldExpression(DC.IsArchivedField, SqlOperator.Equal,
                                                                              true), true);
        }

        /// <summary>
        /// Returns a new list of the items whose IsArchived equals archivedState. The input list is
        /// not changed.
        /// </summary>
        private static IList<IDCViewDescriptor> Filter(
            IEnumerable<IDCViewDescriptor> dcs, bool archivedState)
        {
            return dcs.Where(dc => dc.IsArchived == archivedState).ToList();
        }
    }
}
