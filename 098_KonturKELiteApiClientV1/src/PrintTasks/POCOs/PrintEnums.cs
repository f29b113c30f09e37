namespace Kontur.KELite.Api.Client.V1.PrintTasks.POCOs
{
    /// <summary>The state of a print task, as the print service reports it.</summary>
    public enum PrintStatus
    {
        Unknown,
        Executing,
        Success,
        Failed,
        Cancelled
    }

    public enum PrintTaskPriority
    {
        Normal,
        Low
    }

    public enum PrintResultType
    {
        Unknown,
        Pdf,
        Excel,
        Html
    }
}
