/*
 * An executable command that adds one DC. It exposes form and file names, the DC (which may be
 * null), result messages, a file count, and the target and possible DC types.
 */
using JetBrains.Annotations;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Data.DocumentCirculations;
using TelnoVik.LIT.KELite.Core.Docflows.Adding;
using TelnoVik.LIT.KELite.Tools.Commands;

namespace TelnoVik.LIT.ReportsSender.AddReports
{
    public interface IAddDCCommand : ICommand
    {
        [NotNull]
        string[] FormNames { get; }

        [NotNull]
        string[] FileNames { get; }

        [CanBeNull]
        IDC DC { get; }

        string SuccessResultMessage { get; }
        string ErrorResultMessage { get; }
        int FilesCount { get; }
        DCType? DCTypeToAdd { get; }
        PossibleDCType PossibleDCType { get; }
    }
}
