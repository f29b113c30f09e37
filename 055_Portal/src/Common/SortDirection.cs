namespace Portal.Common
{
    /// <summary>
    /// Order of search results; the clients call ascending both Ascending and Asc.
    /// </summary>
    public enum SortDirection
    {
        Ascending,
        Descending,
        Asc = Ascending
    }
}
