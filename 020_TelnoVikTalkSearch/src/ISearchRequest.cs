namespace TelnoVik.Talk.Search
{
    /// <summary>
    /// A request filtered by a search term.
    /// </summary>
    public interface ISearchRequest
    {
        string SearchTerm { get; }
    }
}
