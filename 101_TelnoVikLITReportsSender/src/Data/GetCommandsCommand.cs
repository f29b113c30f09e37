/*
 * Turns an array of report file properties into commands that add document circulations. The
 * grouper splits the files into groups, and the factory builds add commands from those groups; the
 * resulting list is the command's result.
 */
using System.Collections.Generic;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations.Fns534;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Tools.Commands;
using TelnoVik.LIT.ReportsSender.Actions.ReportGrouping;
using TelnoVik.LIT.ReportsSender.AddReports;
using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender.Data
{
    public class GetCommandsCommand : CommandWithResult<List<IAddDCCommand>>
    {
        public GetCommandsCommand([NotNull] string description,
                                  [NotNull] IReportsGrouper grouper,
                                  [NotNull] IFileProperties[] filePropertiesArray,
                                  [NotNull] AddFnsReportDCCommandFactory commandFactory) : base(description)
        {
            this.grouper = grouper;
            this.filePropertiesArray = filePropertiesArray;
            this.commandFactory = commandFactory;
        }

        /// <summary>
        /// Grouping has to come first because the factory takes groups, not files. Both steps run
        /// on each execution rather than in the constructor.
        /// </summary>
        protected override List<IAddDCCommand> ExecuteInternal()
        {
            List<ReportFilesGroup> groups = grouper.GroupFiles(filePropertiesArray);

            return commandFactory.CreateCommands(groups);
        }

        private readonly IReportsGrouper grouper;
        private readonly IFileProperties[] filePropertiesArray;
        private readonly AddFnsReportDCCommandFactory commandFactory;
    }
}
