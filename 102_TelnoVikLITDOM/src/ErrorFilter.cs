/*
 * Reports a lexical error for a head token matching Token.Error and skips that token; any other
 * token goes on to the next filter.
 */
namespace TelnoVik.LIT.DOM
{
    public class ErrorFilter : Filter
    {
        public override Result Process(TokensTable tokensTable, Branch currentBranch, TokenBuffer tokenBuffer, Settings settings, Calculator calculator)
        {
            Token token = tokenBuffer.GetHeadToken();
            if (!Token.Error.Match(token)) return Result.NextFilter;
            currentBranch.AddError("Лексическая ошибка", token, ErrorLevel.Error);
            return Result.NextToken;
        }
    }
}
