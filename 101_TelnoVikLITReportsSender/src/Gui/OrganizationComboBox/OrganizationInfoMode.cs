/*
 * Combinable display flags; Both equals InnKpp | PfrRegNumber, that is 1 | 2 = 3.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox
{
    [Flags]
    public enum OrganizationInfoMode
    {
        None = 0,
        InnKpp = 1 << 0,
        PfrRegNumber = 1 << 1,
        Both = InnKpp | PfrRegNumber
    }
}
