/*
 * Base for token pipeline stages; Result tells the caller whether to advance the token, try the
 * next filter, or stop.
 */
namespace TelnoVik.LIT.DOM
{
    public abstract class Filter
    {
        public enum Result
        {
            NextToken,
            NextFilter,
            Stop
        }

        public abstract Result Process(TokensTable tokensTable, Branch currentBranch, TokenBuffer tokenBuffer, Settings settings, Calculator calculator);
    }
}
