/*
 * No is 0 and therefore the default value; Yes is 1 and Server 2.
 */
namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
    public enum NeedWarrantState
    {
        No = 0,
        Yes,
        Server
    }
}
