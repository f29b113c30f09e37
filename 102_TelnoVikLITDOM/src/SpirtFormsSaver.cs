/*
 * Exports these forms as lexeme:value lines. Nodes other than Показатели go through the default
 * enter and leave handlers, while a Показатели node walks its own subtree. When SpirtFormReport
 * reports that subtree empty, each saveable lexeme is written with an empty value in place of the
 * node's value.
 */
using System.Linq;

using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	/// <summary>
	/// Класс сохранения в ASCII-формате форм спирта
	/// </summary>
	public class SpirtFormsSaver : Saver
	{
		protected override Step CreateWalk()
		{
			return new RecursiveStep("*[name() != 'Показатели']", OnEnterDataNode, OnLeaveDataNode)
				.AddChildStep(new Step("*[name() = 'Показатели']", OnEnterПоказателиNode, OnLeaveDataNode));
		}

		protected override string FormatString(string lexeme, string value)
		{
			return lexeme + ":" + value;
		}

		private void OnEnterEmptyDataNode(DataTreeNode dataTreeNode)
		{
			// Uses only the lexeme attribute, so GetSavingLexeme and saving_lexeme entries are not
			// applied here.
			var lexemes = from ioNode in dataTreeNode.CorrespondingSchemaTreeNode.GetNodeList("io").Where(NeedSave)
					select ioNode.GetAttribute("lexeme")
					into lexeme
					where !string.IsNullOrEmpty(lexeme) && AllowNode(dataTreeNode)
					select lexeme;
			foreach (var lexeme in lexemes)
				fileStreamWriter.WriteLine(FormatString(lexeme, ""));
		}

		private void OnEnterПоказателиNode(DataTreeNode показатели)
		{
			if (SpirtFormReport.EmptyReport(показатели))
			{
				new RecursiveStep("*", OnEnterEmptyDataNode, OnLeaveDataNode).Do(показатели);
			}
			else
			{
				new RecursiveStep("*", OnEnterDataNode, OnLeaveDataNode).Do(показатели);
			}
		}
	}
}
