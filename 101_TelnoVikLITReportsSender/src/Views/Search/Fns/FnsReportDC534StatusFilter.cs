/*
 * Defines the status filter for FNS 534 document circulations, shown as a combo box with a "любой"
 * entry. CreateFilterDescriptors nests labelled descriptors in three groups built with Inset. Each
 * leaf label maps to one or more Fns534ReportDCStatus values. The tree is flattened by Build into
 * a dictionary from label to a status set, which the EnumFilter base uses to turn a combo
 * selection into a condition on FnsReportDC.Fns534StatusField.
 */
using System.Collections.Generic;

using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Fns
{
    public class FnsReportDC534StatusFilter : EnumFilter<Fns534ReportDCStatus>
    {
        public FnsReportDC534StatusFilter(ComboBoxUserFriendly<Fns534ReportDCStatus> comboBox)
            : base(comboBox, "любой", FnsReportDC.Fns534StatusField)
        {
        }

        /// <summary>
        /// Builds the label-to-status map from a root descriptor holding the unsent, transferred
        /// and processed groups. Each leaf either wraps a single status or reuses one of the shared
        /// arrays below. A new status value appears in the combo only if it is added to some leaf
        /// here.
        /// </summary>
        protected override Dictionary<string, HashSet<Fns534ReportDCStatus>> CreateFilterDescriptors()
        {
            var result = Inset.RootDescriptor(new[]
                {
                    Inset.Descriptor("Неотправленные", new[]
                        {
                            // Uploaded
                            Inset.Descriptor("Непроверенные", new Fns534ReportDCStatus[] { Fns534ReportDCStatus.Uploaded }),
                            // MarkedForErrorChecking
                            Inset.Descriptor("Проверяются", new[] { Fns534ReportDCStatus.MarkedForErrorChecking }),
                            // HasError
                            Inset.Descriptor("С ошибками", new[] { Fns534ReportDCStatus.HasError }),
                            // HasWarnings
                            Inset.Descriptor("С предупреждениями", new[] { Fns534ReportDCStatus.HasWarnings }),
                            // NoErrorButCannotSend
                            Inset.Descriptor("Полностью корректные", new[] { Fns534ReportDCStatus.NoErrorButCannotSend }),
                        }),
                    Inset.Descriptor("Переданные", new[]
                        {
                            // Sended
                            Inset.Descriptor("Отправленные", statusesSent),
                            // Delivered,
                            Inset.Descriptor("Полученные", statusesDelivered),
                        }),
                    Inset.Descriptor("Обработанные", new[]
                        {
                            // Confirmed
                            Inset.Descriptor("Принятые", new[] { Fns534ReportDCStatus.Confirmed }),
                            Inset.Descriptor("Принятые с замечаниями", new[] { Fns534ReportDCStatus.IncompleteDeclaring }),
                            // NotAccepted
                            Inset.Descriptor("Непринятые", new[] { Fns534ReportDCStatus.NotAccepted }),
                            // AcceptedAsInformalized,
                            Inset.Descriptor("С неформализованным протоколом",
                                new[] { Fns534ReportDCStatus.AcceptedAsInformalized }),
                        }),
                }).Build();
            return result;
        }

        /// <summary>
        /// The leaf whose label means "sent" uses this array, so a search by that label matches
        /// both Final and Sended.
        /// </summary>
        private static readonly Fns534ReportDCStatus[] statusesSent = new[] { Fns534ReportDCStatus.Final, Fns534ReportDCStatus.Sended };
        /// <summary>
        /// The leaf whose label means "received" uses this array, so a search by that label matches
        /// both Delivered and Quarantined.
        /// </summary>
        private static readonly Fns534ReportDCStatus[] statusesDelivered = new[] { Fns534ReportDCStatus.Delivered, Fns534ReportDCStatus.Quarantined };
    }
}
