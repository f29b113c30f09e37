/*
 * Handles ending tokens by finding the open section the token closes, reporting an unexpected
 * ending as an error and skipping it, and otherwise popping the branch.
 */
namespace TelnoVik.LIT.DOM
{
    public class EndingFilter : Filter
    {
        public override Result Process(TokensTable tokensTable, Branch currentBranch, TokenBuffer tokenBuffer, Settings settings, Calculator calculator)
        {
            var headToken = tokenBuffer.GetHeadToken();
            if (!Token.Ending.Match(headToken)) return Result.NextFilter;
            var lastClosedBranch = currentBranch.FindEndingBound(headToken);
            if (lastClosedBranch == null)
            {
                currentBranch.AddError("Синтаксическая ошибка: конец раздела '" + headToken.Value + "' не ожидался", headToken, ErrorLevel.Error);
                return Result.NextToken;
            }
            // The schema root has no parent to stop at, so the stack unwinds down to the root and
            // the pipeline stops. Otherwise the closed node itself is popped as well.
            if (lastClosedBranch.Parent == null)
            {
                currentBranch.Pop(lastClosedBranch, tokensTable, headToken);
                return Result.Stop;
            }
            currentBranch.Pop(lastClosedBranch.Parent, tokensTable, headToken);
            return Result.NextToken;
        }
    }
}
