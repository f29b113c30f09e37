/*
 * Produces add commands for a batch of files meant as Fns534 submissions, using the given
 * submission core and main form. The returned sequence is declared non-null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;

namespace TelnoVik.LIT.ReportsSender.AddReports.Commands.SubmissionAddition
{
    public interface ISubmissionAdditionCommandsFactory
    {
        [NotNull]
        IEnumerable<IAddDCCommand> CreateAdditionCommandsFor([NotNull] IEnumerable<IFileProperties> filePropertiesToProcess,
                                                              [NotNull] MainForm mainForm,
                                                              [NotNull] IFns534SubmissionDCCore submissionCore);
    }
}
