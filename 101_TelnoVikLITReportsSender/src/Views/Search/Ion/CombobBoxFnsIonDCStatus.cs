using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.ION;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Views.Search.Standart;

namespace TelnoVik.LIT.ReportsSender.Views.Search.Ion
{
    public class CombobBoxFnsIonDCStatus : ComboBoxUserFriendly<FnsIonDCStatus>
    {
        public CombobBoxFnsIonDCStatus()
        {
        }
    }

    /// <summary>
    /// Status filter for tax information circulations; "любой" is the caption that means no status
    /// restriction.
    /// </summary>
    class FnsIonDCStatusFilter : EnumFilter<FnsIonDCStatus>
    {
        public FnsIonDCStatusFilter(CombobBoxFnsIonDCStatus comboBox)
            : base(comboBox, "любой", FnsIonDC.StatusField)
        {
        }
    }
}
