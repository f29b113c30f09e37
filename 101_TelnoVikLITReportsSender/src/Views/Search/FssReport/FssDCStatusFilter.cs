/*
 * Defines the status filter for FSS report circulations: an enum filter bound to a status combo
 * box and to the status field of DC, with "любой" passed as the base caption.
 * CreateFilterDescriptors groups the statuses into three captioned branches (not sent, passed on
 * and processed), each holding leaf captions, and Build turns that tree into a map from caption to
 * status set.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fss;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.FssReport
{
    public class FssDCStatusFilter : EnumFilter<FssDCStatus>
    {
        public FssDCStatusFilter(ComboBoxUserFriendly<FssDCStatus> comboBox)
            : base(comboBox, "любой", DC.StatusField)
        {
            
        }

        protected override Dictionary<string, HashSet<FssDCStatus>> CreateFilterDescriptors()
        {
            #region Inset<FssDCStatus>

            // The leaf "Отправленные" carries two statuses, Sent and SentWithPacket, so both ways
            // of sending fall under one choice; every other leaf carries a single status.
            return Inset.RootDescriptor<FssDCStatus>(
                Inset.Descriptor(
                    "Неотправленные",
                    Inset.Descriptor("Непроверенные", FssDCStatus.Created),
                    Inset.Descriptor("С ошибками", FssDCStatus.CheckedWithErrors),
                    Inset.Descriptor("С предупреждениями", FssDCStatus.CheckedWithWarnings),
                    Inset.Descriptor("Полностью корректные", FssDCStatus.CheckedWithoutDefects)),
                Inset.Descriptor(
                    "Переданные",
                    Inset.Descriptor("Отправленные", FssDCStatus.Sent, FssDCStatus.SentWithPacket),
                    Inset.Descriptor("Полученные", FssDCStatus.Delivered)),
                Inset.Descriptor(
                    "Обработанные",
                    Inset.Descriptor("Принятые", FssDCStatus.Accepted),
                    Inset.Descriptor("Непринятые", FssDCStatus.Rejected))
                ).Build();

            #endregion
        }
    }
}
