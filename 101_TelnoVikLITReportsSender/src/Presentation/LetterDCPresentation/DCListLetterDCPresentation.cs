/*
 * Defines how letter document circulations appear in the list: the columns, the text and sort key
 * of each cell, and the tooltips for sender, receiver and organisation cells. Each value goes
 * through the same split. Descriptors implementing IPfrLetterDCViewDescriptor are read through
 * Direction, the inspection fields and PfrOrgRegNum. All others are cast to
 * IFnsLetterDCViewDescriptor and read through Sender, Recipient and the organisation INN/KPP. The
 * constructor gives the base class the status image provider, CreateColumns as a callback and the
 * default column settings. Newsletters are special-cased, so their receiver shows as "Все" in both
 * the cell and the tooltip.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Letter;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Views;
using IDCListColumn = TelnoVik.LIT.ReportsSender.Views.IDCListColumn;
using PfrLetterDirection = TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Letter.PfrLetter.PfrLetterDirection;

namespace TelnoVik.LIT.ReportsSender.Presentation.LetterDCPresentation
{
    internal class DCListLetterDCPresentation : DCListDCPresentation<ILetterDCViewDescriptor>
    {
        public DCListLetterDCPresentation()
            : base(new LetterStatusImageProvider(), CreateColumns, LettersColumns.GetDefault())
        {
        }

        /// <summary>
        /// Picks the helper by descriptor kind. The PFR helper is marked CanBeNull, so a null
        /// result is turned into an empty string to keep this method's NotNull contract.
        /// </summary>
        [NotNull]
        protected override string GetToolTipText([NotNull] ILetterDCViewDescriptor dc, [NotNull] ColumnHeader columnHeader)
        {
            string fullText = dc is IPfrLetterDCViewDescriptor
                                  ? GetToolTipTextForPfrLetterDC((IPfrLetterDCViewDescriptor)dc, columnHeader)
                                  : GetToolTipTextForLetterDC((IFnsLetterDCViewDescriptor)dc, columnHeader);

            if(fullText == null)
                fullText = string.Empty;

            return fullText;
        }

        /// <summary>
        /// Each column pairs a key from LettersColumns with a header caption, a text selector, an
        /// optional sort-key selector and a find strategy. The order here matches
        /// LettersColumns.GetDefault.
        /// </summary>
        private static IList<IDCListColumn> CreateColumns(DCListColumnFactory<ILetterDCViewDescriptor> columnsFactory)
        {
            return new IDCListColumn[]
                {
                    columnsFactory.CreateColumn(LettersColumns.Status, "Статус", dc => dc.DCUIStatus.UserText, dc => dc.DCUIStatus, TextFindStrategy.StartsWith),
                    columnsFactory.CreateColumn(LettersColumns.CounterPartyType, "Тип контрагента", GetCounterPartyType, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(LettersColumns.Topic, "Тема", dc => dc.Topic, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(LettersColumns.Category, "Категория", dc => dc.Category, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(LettersColumns.HasAttachments, "Вложения", HasAttachmentsToText,
                                                dc => dc.AttachsCount, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(LettersColumns.Sender, "Отправитель", SenderToText, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(LettersColumns.Receiver, "Получатель", ReceiverToText, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(LettersColumns.SendDateTime, "Дата отправки", SendTimeToLocalText, GetSendDateTimeToLocal, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(LettersColumns.ReceiveDateTime, "Дата получения", dc => DateTimeToText(dc.ReceiveDateTime), dc => GetDateTimeComparer(dc.ReceiveDateTime), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(LettersColumns.OrganizationTitle, "Название организации", dc => dc.OrganizationTitle, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(LettersColumns.OperatorName, "ФИО оператора", dc => dc.OperatorName, TextFindStrategy.Contains)
                };
        }

        [NotNull]
        private static string GetToolTipTextForLetterDC([NotNull] IFnsLetterDCViewDescriptor dc, [NotNull] ColumnHeader column)
        {
            // Tooltips are matched on the header Text, so these literals must stay identical to
            // the captions in CreateColumns. A renamed caption falls through to the empty-string
            // result.
            if(column.Text == "Отправитель")
            {
                // An empty sender title falls back to the organisation title. The receiver branch
                // below does the same with RecipientTitle.
                if(string.IsNullOrEmpty(dc.SenderTitle))
                    return dc.OrganizationTitle;

                return dc.SenderTitle;
            }
            if(column.Text == "Получатель")
            {
                // Newsletters are checked before the title fallback, so they never show a
                // recipient.
                if(dc.DCUIStatus == LetterDCStatuses.NewsLetter)
                    return "Все";

                if(string.IsNullOrEmpty(dc.RecipientTitle))
                    return dc.OrganizationTitle;

                return dc.RecipientTitle;
            }
            if(column.Text == "Название организации")
                return dc.OrganizationTitle;

            return string.Empty;
        }

        [CanBeNull]
        private static string GetToolTipTextForPfrLetterDC([NotNull] IPfrLetterDCViewDescriptor dc, [NotNull] ColumnHeader column)
        {
            if(column.Text == "Отправитель")
            {
                // Any Direction other than the name of PfrLetterDirection.ToUpfr, null included,
                // shows the inspection as sender. For ToUpfr the organisation is the sender.
                if(dc.Direction != PfrLetterDirection.ToUpfr.ToString())
                    return dc.InspectionTitle;
                return dc.OrganizationTitle;
            }
            if(column.Text == "Получатель")
            {
                if(dc.DCUIStatus == LetterDCStatuses.NewsLetter)
                    return "Все";

                // This mirrors the sender branch with the roles swapped, so for a given Direction
                // the organisation appears on exactly one side.
                if(dc.Direction != PfrLetterDirection.ToUpfr.ToString())
                    return dc.OrganizationTitle;

                return dc.InspectionTitle;
            }
            if(column.Text == "Название организации")
                return dc.OrganizationTitle;

            return string.Empty;
        }

        [NotNull]
        private static string SenderToText(ILetterDCViewDescriptor dc)
        {
            return dc is IPfrLetterDCViewDescriptor
                       ? SenderToTextForPfrLetterDC((IPfrLetterDCViewDescriptor)dc)
                       : SenderToTextForLetterDC((IFnsLetterDCViewDescriptor)dc);
        }

        [NotNull]
        private static string SenderToTextForLetterDC(IFnsLetterDCViewDescriptor dc)
        {
            // An empty Sender falls back to the organisation's INN/KPP text, which is itself empty
            // when no INN is set.
            if(string.IsNullOrEmpty(dc.Sender))
                return GetOrganizationInnKppSafely(dc);
            return dc.Sender;
        }

        [NotNull]
        private static string SenderToTextForPfrLetterDC(IPfrLetterDCViewDescriptor dc)
        {
            // Example: with Direction "ToUpfr", the sender cell shows PfrOrgRegNum and
            // ReceiverToTextForPfrLetterDC shows InspectionCode. Any other Direction gives the
            // reverse.
            if(dc.Direction != PfrLetterDirection.ToUpfr.ToString())
                return dc.InspectionCode;

            return dc.PfrOrgRegNum;
        }

        [NotNull]
        private static string ReceiverToText(ILetterDCViewDescriptor dc)
        {
            // The newsletter check comes before the type split, so it applies to both PFR and FNS
            // letters.
            if(dc.DCUIStatus == LetterDCStatuses.NewsLetter)
                return "Все";
            return dc is IPfrLetterDCViewDescriptor
                       ? ReceiverToTextForPfrLetterDC((IPfrLetterDCViewDescriptor)dc)
                       : ReceiverToTextForLetterDC((IFnsLetterDCViewDescriptor)dc);
        }

        [NotNull]
        private static string ReceiverToTextForLetterDC(IFnsLetterDCViewDescriptor dc)
        {
            if(string.IsNullOrEmpty(dc.Recipient))
                return GetOrganizationInnKppSafely(dc);
            return dc.Recipient;
        }

        [NotNull]
        private static string ReceiverToTextForPfrLetterDC(IPfrLetterDCViewDescriptor dc)
        {
            if(dc.Direction != PfrLetterDirection.ToUpfr.ToString())
                return dc.PfrOrgRegNum;
            return dc.InspectionCode;
        }

        [NotNull]
        private static string HasAttachmentsToText([NotNull] ILetterDCViewDescriptor dc)
        {
            int attachsCount = dc.AttachsCount;
            // Zero or a negative count gives "Нет". A count of 3 gives "Есть (3)".
            return attachsCount <= 0
                       ? "Нет"
                       : string.Format("Есть ({0})", attachsCount);
        }

        [NotNull]
        private static string GetCounterPartyType(ILetterDCViewDescriptor dc)
        {
            // For incoming letters and newsletters the counterparty is the sender. For every other
            // status it is the receiver. The chosen cell text is what the detector classifies, so
            // a newsletter's sender is used rather than "Все".
            string name = dc.DCUIStatus == LetterDCStatuses.NewsLetter
                          || dc.DCUIStatus == LetterDCStatuses.Incoming
                              ? SenderToText(dc)
                              : ReceiverToText(dc);
            return letterContactTypeDetector.DetectType(name);
        }

        [NotNull]
        private static string GetOrganizationInnKppSafely([NotNull] IFnsLetterDCViewDescriptor dc)
        {
            // A null INN yields an empty string. A non-null INN is combined with the KPP exactly
            // as stored.
            return dc.OrganizationInn != null
                       ? new InnKpp(dc.OrganizationInn, dc.OrganizationKpp).ToString()
                       : string.Empty;
        }

        /// <summary>
        /// A single static detector is shared by all rows and all instances of this presentation.
        /// </summary>
        private static readonly CounterPartyTypeDetector letterContactTypeDetector = new CounterPartyTypeDetector();
    }
}
