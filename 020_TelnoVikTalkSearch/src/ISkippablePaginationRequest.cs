namespace TelnoVik.Talk.Search
{
    /// <summary>
    /// A request paged by skip and take.
    /// </summary>
    public interface ISkippablePaginationRequest
    {
        int Skip { get; }
        int Take { get; }
    }
}
