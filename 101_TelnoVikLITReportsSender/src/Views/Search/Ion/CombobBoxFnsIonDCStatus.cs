/*
 * Declares the status combo box and the status filter for ION requests. The filter binds that
 * combo box to the status field of FnsIonDC and maps captions to sets of FnsIonDCStatus values
 * through the same Inset tree that the other report kinds use.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Ion
{
    /// <summary>
    /// Fixes the generic argument so the combo box can be declared and created with no arguments,
    /// as the ION search view does; it adds no behaviour of its own.
    /// </summary>
    public class CombobBoxFnsIonDCStatus : ComboBoxUserFriendly<FnsIonDCStatus>
    {
        public CombobBoxFnsIonDCStatus()
        {
        }
    }

    /// <summary>
    /// Has no access modifier, so it is internal and only code in this assembly, such as the ION
    /// search view, can create it.
    /// </summary>
    class FnsIonDCStatusFilter : EnumFilter<FnsIonDCStatus>
    {
        public FnsIonDCStatusFilter(CombobBoxFnsIonDCStatus comboBox)
            : base(comboBox, "любой", FnsIonDC.StatusField)
        {
        }

        /// <summary>
        /// The request's way in three groups, as the other kinds' filters: not sent yet (with the check's result),
        /// on its way to the inspection, and answered by it (a refusal or the statement).
        /// </summary>
        protected override Dictionary<string, HashSet<FnsIonDCStatus>> CreateFilterDescriptors()
        {
            // Several leaves carry more than one status: "Отправленные" takes Sent and
            // DeliveredToService, "Полученные инспекцией" takes DeliveredToInspection and
            // InstectionRenounced, and "Отказ" takes NotProcessedByService, InstectionReceipt and
            // InspectionResponseReceipt.
            return
                Inset
                    .RootDescriptor
                    (
                        Inset
                            .Descriptor
                            (
                                "Неотправленные",
                                Inset
                                    .Descriptor("Непроверенные", FnsIonDCStatus.Prepared),
                                Inset
                                    .Descriptor("С ошибками", FnsIonDCStatus.Error),
                                Inset
                                    .Descriptor("С предупреждениями", FnsIonDCStatus.Checking),
                                Inset
                                    .Descriptor("Полностью корректные", FnsIonDCStatus.Checked)
                            ),
                        Inset
                            .Descriptor
                            (
                                "Переданные",
                                Inset
                                    .Descriptor("Отправленные", FnsIonDCStatus.Sent, FnsIonDCStatus.DeliveredToService),
                                Inset
                                    .Descriptor("Полученные инспекцией", FnsIonDCStatus.DeliveredToInspection, FnsIonDCStatus.InstectionRenounced)
                            ),
                        Inset
                            .Descriptor
                            (
                                "Обработанные",
                                Inset
                                    .Descriptor("Получен ответ", FnsIonDCStatus.InspectionResponse),
                                Inset
                                    .Descriptor("Отказ", FnsIonDCStatus.NotProcessedByService, FnsIonDCStatus.InstectionReceipt,
                                                FnsIonDCStatus.InspectionResponseReceipt)
                            )
                    ).
                    Build();
        }
    }
}
