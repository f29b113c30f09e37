/*
 * Closes WithCommandForm over IOrganizationPresentation as a non-generic type; adds no members.
 */
using TelnoVik.LIT.ReportsSender.Configurator;
using TelnoVik.LIT.ReportsSender.Configurator.ShowAccounts;

namespace TelnoVik.LIT.ReportsSender.Configurator.EditOrganization
{
	public class EditOrganizationFormBase : WithCommandForm<IOrganizationPresentation>
	{
	}
}
