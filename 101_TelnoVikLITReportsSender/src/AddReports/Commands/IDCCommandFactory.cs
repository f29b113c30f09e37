/*
 * Builds add-DC commands from files already grouped by possible DC type, with one method for each
 * family: FNS, PFR and Fns534 submissions. The FNS and PFR variants also receive the add-document
 * exception handler selector, and the FNS and submission variants receive the main form. Every
 * argument is required and every returned sequence is declared non-null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.ReportsSender.AddReports.ExceptionHandlers;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands
{
    public interface IDCCommandFactory
    {
        [NotNull]
        IEnumerable<IAddDCCommand> CreateFnsDCAddCommands([NotNull] IKELiteCore core,
                                                          [NotNull] MainForm mainForm,
                                                          [NotNull] IDictionary<PossibleDCType, List<IFileProperties>> map,
                                                          [NotNull] IAddDocumentExceptionHandlerSelector addDocumentExceptionSelector);

        [NotNull]
        IEnumerable<IAddDCCommand> CreatePfrDCAddCommands([NotNull] IKELiteCore core,
                                                          [NotNull] IDictionary<PossibleDCType, List<IFileProperties>> map,
                                                          [NotNull] IAddDocumentExceptionHandlerSelector addDocumentExceptionSelector);

        /// <summary>
        /// Unlike the other two methods, this one takes no exception handler selector.
        /// </summary>
        [NotNull]
        IEnumerable<IAddDCCommand> CreateFns534SubmissionDCAddCommands([NotNull] IKELiteCore core,
                                                                       [NotNull] MainForm mainForm,
                                                                       [NotNull] IDictionary<PossibleDCType, List<IFileProperties>> map);
    }
}
