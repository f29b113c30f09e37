/*
 * Fills the status drop-down for SFR report document circulations and filters the status field by
 * the chosen entry. The descriptor tree has three groups: "Неотправленные", "Переданные" and
 * "Обработанные". Each group has sub-entries that map a label to one or more SfrReportDCStatus
 * values. The EnumFilter base puts the "любой" item ahead of these entries and turns the selected
 * entry's statuses into an IN condition. One label can cover several statuses: "Отправленные" maps
 * to both InProcessing and SubmitedByOperator, so choosing it matches either.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.SfrReport;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.SfrReport
{
    class SfrReportDCStatusFilter : EnumFilter<SfrReportDCStatus>
    {
        /// <summary>
        /// "любой" becomes the any-item text that disables the filter, and StatusField is the
        /// column compared against the selected statuses.
        /// </summary>
        public SfrReportDCStatusFilter(ComboBoxSfrReportDCStatus comboBox)
            : base(comboBox, "любой", SfrReportDC.StatusField)
        {
        }

        /// <summary>
        /// Runs from the base constructor, before this class's constructor body, the first time the
        /// combo box is filled. The result is cached, so it is built once per instance.
        /// </summary>
        protected override Dictionary<string, HashSet<SfrReportDCStatus>> CreateFilterDescriptors()
        {
            return
                Inset
                    .RootDescriptor //начальное дерево для фильтрации статусов
                    (
                        Inset
                            .Descriptor //Неотправленные дерево
                            (
                                "Неотправленные",
                                Inset
                                    .Descriptor("Непроверенные", SfrReportDCStatus.Unchecked),
                                Inset
                                    .Descriptor("Проверяются", SfrReportDCStatus.Checking),
                                Inset
                                    .Descriptor("С ошибками", SfrReportDCStatus.FormatErrors),
                                Inset
                                    .Descriptor("С предупреждениями", SfrReportDCStatus.FormatWarnings),
                                Inset
                                    .Descriptor("Полностью корректные", SfrReportDCStatus.FormatOk)
                            ),
                        Inset
                            .Descriptor //Переданные дерево
                            (
                                "Переданные",
                                Inset
                                    .Descriptor("Отправленные", SfrReportDCStatus.InProcessing, SfrReportDCStatus.SubmitedByOperator),
                                Inset
                                    .Descriptor("Полученные", SfrReportDCStatus.Recieved)
                            ),
                        Inset
                            .Descriptor //Обработанные дерево
                            (
                                "Обработанные",
                                Inset
                                    .Descriptor("Принятые", SfrReportDCStatus.Accepted),
                                Inset
                                    .Descriptor("Непринятые", SfrReportDCStatus.NotAccepted)
                                )//Обработанные дерево
                    ).
                    Build();
        }
    }
}
