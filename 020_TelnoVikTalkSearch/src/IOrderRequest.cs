namespace TelnoVik.Talk.Search
{
    /// <summary>
    /// A request that names the field and direction its results are ordered by.
    /// </summary>
    public interface IOrderRequest
    {
        string? OrderField { get; }
        OrderByDirection OrderDirection { get; }
    }
}
