namespace KE.API.ExternDocflowServiceV2.DocflowDescriptions
{
    /// <summary>
    /// The "description" of a docflow of API v2: the regulator's fields of the report (recipient, form version,
    /// period ...), each kind of docflow with its own class.
    /// </summary>
    public interface IDocflowDescription
    {
    }
}
