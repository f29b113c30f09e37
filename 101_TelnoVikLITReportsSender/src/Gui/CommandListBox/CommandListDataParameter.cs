/*
 * Three values with implicit numbers: RegNumber 0, OrganizationId 1, InnKpp 2.
 */
namespace TelnoVik.LIT.ReportsSender.Gui.CommandListBox
{
    public enum CommandListDataParameter
    {
        RegNumber,
        OrganizationId,
        InnKpp
    }
}
