namespace TelnoVik.LIT.DOM
{
	public class TokenFilter : Filter
	{
		/// <summary>
		/// Unknown or unexpected names are logged as errors and skipped, so parsing always moves on
		/// to the next token.
		/// </summary>
		public override Result Process(TokensTable tokensTable, Branch currentBranch, TokenBuffer tokenBuffer, Settings settings, Calculator calculator)
		{
			var headToken = tokenBuffer.GetHeadToken();
			// ищем токен в таблице токенов
			var tokenNode = tokensTable.FindTreeNode(headToken);
			if(tokenNode == null)
			{
				currentBranch.AddError(string.Concat("Синтаксическая ошибка: неизвестное имя '", headToken.Name, "'"), headToken, ErrorLevel.Error);
				return Result.NextToken;
			}

			// построили план заполнения контейнера данных: получили дополнительные узлы, чтобы добраться от корня схемы до токена
			var buildingPlan = new BuildingPlan(tokenNode);
			var planSchemaBranchToCreate = buildingPlan.GetSchemaBranchToCreate(currentBranch);
			if(planSchemaBranchToCreate == null)
			{
				currentBranch.AddError(string.Concat("Синтаксическая ошибка: имя '", headToken.Name, "' не ожидалось"), headToken, ErrorLevel.Error);
				return Result.NextToken;
			}
			// извлекли узел, в котором создадим контейнер данных с именем headToken
			currentBranch.Pop(planSchemaBranchToCreate[planSchemaBranchToCreate.Count - 1], tokensTable, headToken);
			// создали контейнер данных
			currentBranch.Build(planSchemaBranchToCreate, tokensTable, headToken);
			return Result.NextToken;
		}
	}
}
