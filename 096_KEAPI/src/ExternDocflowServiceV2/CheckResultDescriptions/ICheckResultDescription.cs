namespace KE.API.ExternDocflowServiceV2.CheckResultDescriptions
{
    /// <summary>
    /// The "description" of a check result of API v2, read into the class of the docflow kind that was checked.
    /// </summary>
    public interface ICheckResultDescription
    {
    }
}
