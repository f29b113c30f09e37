/*
 * Reads typed values back out of a CommandLinkData's parameters: the INN/KPP, the organization id
 * and the registration number. The two Find methods return null when the parameter is absent. The
 * organization id is mandatory, and its absence throws.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    using System;
    using KELite.Tools;
    using ReportsSender.Gui.CommandListBox;

    public class CommandLinkDataInformationExtractor : ICommandLinkDataInformationExtractor
    {
        public InnKpp FindInnKppIn(CommandLinkData commandLinkData)
        {
            if (commandLinkData == null)
            {
                throw new ArgumentNullException(nameof(commandLinkData));
            }

            var parameter = commandLinkData.FindParameter(CommandListDataParameter.InnKpp);
            // An absent parameter gives null without a parse attempt, and
            // OrganizationMissingHandler then creates nothing.
            return parameter == null ? null : InnKpp.ParseFrom(parameter);
        }

        public Guid GetOrganizationIdFrom(CommandLinkData commandLinkData)
        {
            if (commandLinkData == null)
            {
                throw new ArgumentNullException(nameof(commandLinkData));
            }

            var parameter = commandLinkData.FindParameter(CommandListDataParameter.OrganizationId);
            // A null or malformed value fails TryParse, and that becomes an ApplicationException
            // whose message includes the bad value.
            if (!Guid.TryParse(parameter, out var organizationId))
            {
                throw new ApplicationException($"Не удалось получить идентификатор организации из значения '{parameter}'");
            }

            return organizationId;
        }

        public string FindRegNumberIn(CommandLinkData commandLinkData)
        {
            if (commandLinkData == null)
            {
                throw new ArgumentNullException(nameof(commandLinkData));
            }

            // The raw string is returned, or null when the parameter is absent.
            return commandLinkData.FindParameter(CommandListDataParameter.RegNumber);
        }
    }
}
