/*
 * Offers two authentication choices; the SQL Server entry maps to a one-element array holding the
 * enum's default value.
 */
namespace TelnoVik.LIT.ReportsSender.Settings.DbSettings
{
    public class AuthTypeCombobox : Gui.ComboBoxUserFriendly<AuthType>
    {
        public AuthTypeCombobox()
        {
            Add("Windows Authentication", new[] {AuthType.Integrated});
            Add("SQL Server Authentication", new AuthType[1]);
        }
    }
}
