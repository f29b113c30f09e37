/*
 * Builds the FSS circulation list from column definitions, each pairing a key from FssColumns with
 * a header, a display-text selector, an optional separate sort-value selector and a find strategy.
 * The constructor passes the FSS image provider, the column-building callback and the default
 * column settings to the generic base. Two helpers turn the stored correction-number string into a
 * label and into a numeric value, so that corrections sort by number rather than by text.
 */
#region

using System;
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.ViewDescriptors;
using TelnoVik.LIT.KELite.Core.ViewDescriptors.Fss;
using TelnoVik.LIT.KELite.Tools;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.ListViewWithSorting;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;
using TelnoVik.LIT.ReportsSender.Views;

#endregion

namespace TelnoVik.LIT.ReportsSender.Presentation.Fss
{
    internal class DCListFssDCPresentation : DCListDCPresentation<IFssDCViewDescriptor>
    {
        public DCListFssDCPresentation()
            : base(new FssImageProvider(), CreateColumns, FssColumns.GetDefault())
        {
        }

        /// <summary>
        /// Columns with a second selector display one value but compare another. Status shows
        /// UserText but sorts by the DCUIStatus object, the report period sorts by a TimeInterval
        /// of its begin and end dates, and NumCorr sorts by integer so that 10 follows 2. The
        /// INN-KPP column joins the two codes with "-".
        /// </summary>
        private static IList<IDCListColumn> CreateColumns(DCListColumnFactory<IFssDCViewDescriptor> columnsFactory)
        {
            return new IDCListColumn[]
                {
                    columnsFactory.CreateColumn(FssColumns.FormName, "Имя формы", dc => dc.FormName, dc => dc.FormName, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FssColumns.Status, "Статус", dc => dc.DCUIStatus.UserText, dc => dc.DCUIStatus, TextFindStrategy.StartsWithGreedy),
                    columnsFactory.CreateColumn(FssColumns.RegNumber, "Рег.номер ФСС", dc => dc.ActualRegistrationNumber, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FssColumns.ReportInnKpp, "ИНН-КПП", dc => TextHelper.Join("-", dc.OrganizationInn, dc.OrganizationKpp), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FssColumns.SendDateTime, "Дата отправки", SendTimeToLocalText, GetSendDateTimeToLocal, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FssColumns.OrgTitle, "Название организации", dc => dc.OrganizationTitle, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FssColumns.ReportPeriod, "Отчетный период", dc => dc.ReportingPeriod, dc => new TimeInterval(dc.BeginPeriod, dc.EndPeriod), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FssColumns.SubordinateCode, "Код подчиненности", dc => dc.SubordinateCode, TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FssColumns.NumCorr, "Вид формы", dc => NumCorrToText(dc.NumCorr), dc => NumCorrToInt(dc.NumCorr), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FssColumns.PrintStatus, "Печатная форма", dc => PrintedFormColumnDescriptor.FindPrintStatus(dc.PrintStatus), TextFindStrategy.Contains),
                    columnsFactory.CreateColumn(FssColumns.OperatorName, "ФИО оператора", dc => dc.OperatorName, TextFindStrategy.Contains),
                };
        }

        /// <summary>
        /// Zero means the original report, shown as "Исходная". Any other value is shown as
        /// "Корректировка №N". For example, "003" becomes 3 and the label reads "Корректировка №3".
        /// </summary>
        private static string NumCorrToText(string s)
        {
            int i = NumCorrToInt(s);
            if(i != 0)
                return string.Format("Корректировка №{0}", i);
            return "Исходная";
        }

        /// <summary>
        /// Returns 0 for null, empty or unparseable input, so such values are shown and sorted as
        /// the original report.
        /// </summary>
        private static int NumCorrToInt(string s)
        {
            if(string.IsNullOrEmpty(s))
                return 0;
            // After trimming, "000" becomes an empty string, which fails to parse and yields 0.
            // Text outside the short range, such as "40000", also fails to parse and yields 0.
            s = s.TrimStart('0');
            short i;
            if(short.TryParse(s, out i))
                return i;
            return 0;
        }
    }
}
