/*
 * Form base adding nothing to WithCommandForm beyond fixing its result type.
 */
namespace TelnoVik.LIT.ReportsSender.Configurator.AddAccount
{
    public class AddAccountFormBase : WithCommandForm<AccountCommandResult>
    {
    }
}
