/*
 * Pipeline stage that resolves ambiguity when the tokens table has no tree node for the head
 * token. It resolves, then keeps inserting the next token and resolving again until a node appears
 * or insertion fails. It always passes on to the next filter.
 */
namespace TelnoVik.LIT.DOM
{
    public class AmbiguityFilter : Filter
    {
        public override Result Process(TokensTable tokensTable, Branch currentBranch, TokenBuffer tokenBuffer, Settings settings, Calculator calculator)
        {
            var headToken = tokenBuffer.GetHeadToken();
            if (tokensTable.FindTreeNode(headToken) != null)
                return Result.NextFilter;
            tokensTable.ResolveAmbiguity(tokenBuffer, settings, calculator);
            while (tokensTable.FindTreeNode(headToken) == null && tokenBuffer.InsertNextToken())
                tokensTable.ResolveAmbiguity(tokenBuffer, settings, calculator);
            return Result.NextFilter;
        }
    }
}
