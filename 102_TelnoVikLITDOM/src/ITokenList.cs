namespace TelnoVik.LIT.DOM
{
    /// <summary>
    /// Tokens read so far, by name; InsertNextToken reads one more and returns false once there are none.
    /// </summary>
    public interface ITokenList
    {
        bool InsertNextToken();

        string GetTokenValue(string tokenName);
    }
}
