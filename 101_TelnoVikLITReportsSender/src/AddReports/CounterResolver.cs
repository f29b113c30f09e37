namespace TelnoVik.LIT.ReportsSender.AddReports
{
    using TelnoVik.LIT.KELite.Tools.Commands;
    using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;

    /// <summary>
    /// What a finished command of adding counts as: a warrant added, another document added (with or without
    /// warnings), or a failure; nothing while it waits or runs.
    /// </summary>
    public class CounterResolver : ICounterResolver
    {
        public CounterType Resolve(ICommand command, AddDocumentCommandState commandState)
        {
            switch (commandState)
            {
                case AddDocumentCommandState.ProcessedOK:
                case AddDocumentCommandState.ProcessedWarning:
                    return command is AddFnsWarrantCommand ? CounterType.Warrants : CounterType.MainDocuments;
                case AddDocumentCommandState.ProcessedError:
                    return CounterType.Fails;
                default:
                    return CounterType.Nothing;
            }
        }
    }
}
