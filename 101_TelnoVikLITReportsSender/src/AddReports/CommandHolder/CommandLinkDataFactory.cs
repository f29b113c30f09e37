/*
 * Builds the CommandLinkData objects shown as clickable actions for two problems: a missing
 * organization and a wrong registration number. Each link carries a caption, an action tag that
 * handlers check, and a parameter dictionary that CommandLinkDataInformationExtractor later reads
 * back.
 */
namespace TelnoVik.LIT.ReportsSender.AddReports.CommandHolder
{
    using System;
    using System.Collections.Generic;
    using global::KELite.Common.Tools.Extensions;
    using ReportsSender.Gui.CommandListBox;

    public class CommandLinkDataFactory : ICommandLinkDataFactory
    {
        public CommandLinkData CreateOrganizationMissingLinkData(string innKpp, string regNumber)
        {
            // Both values are stored as given, so a null registration number is kept as a null
            // entry.
            var parameters = new Dictionary<CommandListDataParameter, string>
                                 {
                                     {CommandListDataParameter.InnKpp, innKpp},
                                     {CommandListDataParameter.RegNumber, regNumber},
                                 };
            return new CommandLinkData("Добавить организацию", AddDocumentLinkDataAction.OrganizationMissing, parameters);
        }

        public CommandLinkData CreateWrongRegNumberLinkData(Guid organizationId)
        {
            var parameters = new Dictionary<CommandListDataParameter, string>
                                 {
                                     {CommandListDataParameter.OrganizationId, organizationId.ToNString()},
                                 };
            return new CommandLinkData("Изменить реквизиты", AddDocumentLinkDataAction.WrongRegistrationNumber, parameters);
        }
    }
}
