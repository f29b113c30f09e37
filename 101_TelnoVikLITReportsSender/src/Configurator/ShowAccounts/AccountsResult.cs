/*
 * Empty result type returned by the account refresh command; it carries no data.
 */
namespace TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts
{
    using TelnoVik.LIT.KELite.Tools.Commands;

    public class AccountsResult
    {
        #region Constructors

        public AccountsResult()
        {
        }
		#endregion
	}
}
