namespace Kontur.KELite.Api.Client.V1.CheckTasks.POCOs
{
    /// <summary>The state of a check task.</summary>
    public enum CheckStatus
    {
        Executing,
        Completed,
        Failed
    }

    /// <summary>The role of a checked document in its report.</summary>
    public enum DocumentType
    {
        Unknown,
        Report,
        Attachment
    }
}
