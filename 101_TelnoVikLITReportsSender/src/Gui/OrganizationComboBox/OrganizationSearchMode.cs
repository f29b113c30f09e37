/*
 * Combinable search flags; All is int.MaxValue, every bit below the sign bit, so it contains each
 * defined flag.
 */
using System;

namespace TelnoVik.LIT.ReportsSender.Gui.OrganizationComboBox
{
    [Flags]
    public enum OrganizationSearchMode
    {
        Title = 1 << 0,
        InnKpp = 1 << 1,
        PfrRegNumbers = 1 << 2,
        Okpo = 1 << 3,
        FssRegNumbers = 1 << 4,
        All = int.MaxValue
    }
}
