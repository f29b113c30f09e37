/*
 * Turns an SFR report's correction type code into the Russian label shown in the list's "Тип
 * формы" column. A null code gives an empty string. Any code other than the six listed throws
 * ArgumentException, so a new code must be added to the switch before such reports can be shown.
 */
using System;

using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender.Presentation.SfrReportDCPresentation
{
    public static class CorrectionTypeColumnDescriptor
    {
        public static string FindCorrectionTypeFor([CanBeNull] string correctionType)
        {
            if(correctionType == null)
                return string.Empty;
            switch(correctionType)
            {
            case "initial":
                return "Исходная";
            case "corrective":
                return "Корректирующая";
            case "abrogative":
                return "Отменяющая";
            case "additional":
                return "Дополняющая";
            case "pension-assignment":
                return "Назначение пенсии";
            case "special":
                return "Особая";
            default:
                throw new ArgumentException("Неизвестное занчение типа корректировки '" + correctionType + "'");
            }
        }
    }
}
