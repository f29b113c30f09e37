using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Print
{
    /// <summary>
    /// Print settings stored per docflow type.
    /// </summary>
    public interface IPrintDCSettingsProvider : ISettingsProvider<PrintDCSettings>
    {
        /// <returns>Вернёт <see langword="null"/>, если информации для запрошенного типа ДЦ нет.</returns>
        PrintDCGroup GetDCTypeSettings(DCType dcType);

        /// <summary>
        /// Stores the settings of the group's own docflow type; the group must not be null.
        /// </summary>
        void SetDCTypeSettings([NotNull] PrintDCGroup dcGroup);
    }
}
