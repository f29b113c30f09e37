namespace TelnoVik.LIT.DOM
{
    /// <summary>
    /// A source of tokens; returns Token.EOF (a token matching it) when it has no more.
    /// </summary>
    public interface IScaner
    {
        Token NextToken();
    }
}
