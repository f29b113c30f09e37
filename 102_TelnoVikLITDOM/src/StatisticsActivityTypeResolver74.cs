/*
 * Builds, for each schema token lexeme, a list of quote strings with one entry per leaf column.
 * GetTypedValue then walks that list as values of a row arrive in order. It is stateful: a call
 * with isSameRow false selects a row and resets to its first column, and each following same-row
 * call moves one column on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class StatisticsActivityTypeResolver74 : StatisticsActivityTypeResolver
	{
        /// <summary>
        /// Keys are integer lexemes; values are ArrayLists of quote strings in leaf-column order.
        /// </summary>
        public Hashtable TokensStringAttributes { get; } = new Hashtable();
        private int currentIndex;
		private ArrayList currentTokenAttributes;

		public StatisticsActivityTypeResolver74(IEnumerable<SchemaTreeNode> tokenNodesList, TypesBase typesBase)
		{
			foreach(var tokenNode in tokenNodesList)
			{
				// Convert throws if a lexeme is not an integer, and Hashtable.Add throws on a
				// repeated lexeme.
				var lexeme = Convert.ToInt32(tokenNode.GetSingleNode("io").GetAttribute("lexeme"));
				var stringAttributes = new ArrayList();
				TokensStringAttributes.Add(lexeme, stringAttributes);

				foreach(var colNode in tokenNode.GetNodeList("descendant-or-self::node[not(node)]"))
				{
					var stringAttribute = "";
					var colNodeType = colNode.GetAttribute("type");
					// Columns without a type get an empty quote string.
					if(colNodeType != "")
						stringAttribute = typesBase.GetType(colNodeType).Quote;
					stringAttributes.Add(stringAttribute);
				}
			}
			currentIndex = 0;
		}

		public string GetTypedValue(ActivityStatistics activityStatistics, bool isSameRow)
		{
			if(isSameRow)
			{
				// The first call must have isSameRow false, since no row is selected before it.
				// Because of the pre-increment, a row with three columns serves indexes 1 and 2 on
				// the second and third calls, and a fourth same-row call throws.
				if(++currentIndex >= currentTokenAttributes.Count)
					throw new ArgumentOutOfRangeException($"Слишком много колонок в строке. Показатель[{activityStatistics}]");
			}
			else
			{
				currentTokenAttributes = (ArrayList)TokensStringAttributes[activityStatistics.RowName];
				if(currentTokenAttributes == null)
					throw new ArgumentOutOfRangeException($"В описании отсутствует строка. Показатель[{activityStatistics}]");
				currentIndex = 0;
			}
			return activityStatistics.GetValue(((string)currentTokenAttributes[currentIndex]));
		}
	}
}
