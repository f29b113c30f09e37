/*
 * Exports the Statistics 74 report in a bracket-delimited text layout. It writes a header from the
 * service part, the information part's own io lexemes, a sender line, and the report contents
 * through the default data walk. It adds two rules to the base class: a node is skipped when every
 * leaf below it is empty or zero, and repeated lexemes of multiple nodes get a running
 * two-character suffix. The lexeme counter is kept in instance fields.
 */
using System.Globalization;
using System.Text;

namespace TelnoVik.LIT.DOM
{
	/// <summary>
	/// Класс сохранения в ASCII-формате для Статистики_74 (Операции с пластиковыми картами)
	/// </summary>
	public class SaverStatistics74 : Saver
	{
		protected override Step CreateWalk()
		{
			return new Step(".")
				.AddChildStep(new Step("Служебная_часть", OnEnterServicePart))
				.AddChildStep(new Step("Информационная_часть", OnEnterDataNode, OnLeaveDataNode)
					.AddChildStep(new Step("Сведения_об_отправителе", OnEnterSenderInfo))
					.AddChildStep(new Step("Содержание_отчета")
						.AddChildStep(CreateDataWalk())
				)
			);
		}

		protected override bool AllowNode(DataTreeNode dataTreeNode)
		{
			if (!base.AllowNode(dataTreeNode))
				return false;

			// 74-я форма: Проверять на непустоту и формировать файл в зависимости от типа поля
			var typesBase = dataTreeNode.DataTree.TypesBase;
			// Leaves are nodes without element children, including this node itself when it has
			// none.
			var nodeList = dataTreeNode.GetNodeList("descendant-or-self::*[not(child::*)]");
			foreach (var schemaNode in nodeList)
			{
				NotEmptyDelegate notEmptyDelegate = NotEmptyString;
				var typeName = schemaNode.CorrespondingSchemaTreeNode.GetAttribute("type");
				// Only the exact NumberType class counts as numeric and needs a non-zero value.
				// Any other type, or no type, needs a non-empty string.
				if ("" != typeName && typeof(NumberType).Equals(typesBase.GetType(typeName).GetType()))
				{
					notEmptyDelegate = NotEmptyDecimal;
				}
				// One non-empty leaf is enough to export the node.
				if (notEmptyDelegate(schemaNode))
					return true;
			}
			return false;
		}

		protected override string FormatString(string lexeme, string value)
		{
			// Example: lexeme K1 and value 5 give K1)5=.
			return lexeme + ")" + value + "=";
		}

		protected override string GetSavingLexeme(string lexeme, bool multiple)
		{
			if (!multiple)
				return lexeme;
			// Consecutive calls with the same lexeme count upward, and a different lexeme resets
			// the count to 1.
			if (lastMultipleLexemeName == lexeme)
				lastMultipleLexemeNumber++;
			else
			{
				lastMultipleLexemeNumber = 1;
				lastMultipleLexemeName = lexeme;
			}
			var prefix = lexeme.Substring(0, lexeme.Length - 1);
			// The last character is shifted by count/10 and count%10 is appended. So K0 gives K01,
			// K02 and so on, and the tenth repeat gives K10.
			var highSymbol = (char)(lexeme[lexeme.Length - 1] + lastMultipleLexemeNumber / 10);
			var endSymbol = (lastMultipleLexemeNumber % 10).ToString();
			return prefix + highSymbol + endSymbol;
		}

		private void OnEnterSenderInfo(DataTreeNode dataTreeNode)
		{
			fileStreamWriter.WriteLine(@"(({0}=", dataTreeNode.Value);
		}

		private void OnEnterServicePart(DataTreeNode dataTreeNode)
		{
			var stringBuilder = new StringBuilder();
			// Both period dates are converted from dd.MM.yyyy to yyyyMMdd and written directly
			// after one another, followed by the batch number.
			stringBuilder.Append(FormatDate(dataTreeNode.GetSingleNode("Дата_начала_отчетного_периода").Value));
			stringBuilder.Append(FormatDate(dataTreeNode.GetSingleNode("Дата_конца_отчетного_периода").Value));
			stringBuilder.Append(FormatBatchNumber(dataTreeNode.GetSingleNode("Номер_пачки").Value));
			stringBuilder.Append(@"(())),= ");
			stringBuilder.Append(dataTreeNode.GetSingleNode("Признак_наличия_кодовой_части_отчета").Value);
			fileStreamWriter.WriteLine(stringBuilder);
			fileStreamWriter.WriteLine(dataTreeNode.GetSingleNode("Количество_отчетов_в_файле").Value + @"       ");
		}

		private string FormatDate(string date)
		{
			return System.DateTime.ParseExact(date, "dd.MM.yyyy", DateTimeFormatInfo.InvariantInfo).ToString("yyyyMMdd");
		}

		private string FormatBatchNumber(string batchNumber)
		{
			// Example: 7 becomes 0007.
			return int.Parse(batchNumber).ToString("0000");
		}

		private bool NotEmptyString(DataTreeNode dataTreeNode)
		{
			return "" != dataTreeNode.Value;
		}

		private bool NotEmptyDecimal(DataTreeNode dataTreeNode)
		{
			// TypedValue must be a decimal for numeric leaves.
			return decimal.Zero != (decimal)dataTreeNode.TypedValue;
		}

		private delegate bool NotEmptyDelegate(DataTreeNode dataTreeNode);

		private string lastMultipleLexemeName = "";
		private int lastMultipleLexemeNumber = 1;
	}
}
