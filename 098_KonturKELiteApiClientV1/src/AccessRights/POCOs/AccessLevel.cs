namespace Kontur.KELite.Api.Client.V1.AccessRights.POCOs
{
    /// <summary>A right of the account on the abonent's data.</summary>
    public enum AccessLevel
    {
        Read,
        Write,
        Send,
        Admin
    }
}
