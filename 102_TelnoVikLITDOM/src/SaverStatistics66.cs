/*
 * Exports the Statistics 66 report as comma-separated lines. First comes a requisites block headed
 * by the actualization type and OKPO code. Then there is one line per indicator row under each
 * section of Показатели, and a blank line after the whole tree.
 */
using System.Text;

namespace TelnoVik.LIT.DOM
{
	/// <summary>
	/// Класс сохранения в ASCII-формате для Статистики_66 (Кредитные организации)
	/// </summary>
	public class SaverStatistics66 : Saver
	{
		protected override Step CreateWalk()
		{
			return new Step(@".", null, AddEmptyLine)
				.AddChildStep(new Step("Реквизиты", SaveRequisites))
				.AddChildStep(new Step("Показатели")
					.AddChildStep(new Step("*")
						.AddChildStep(new Step("*", SaveLine))
						)
				);
		}

		private void AddEmptyLine(DataTreeNode treeNode)
		{
			fileStreamWriter.WriteLine();
		}

		private static string GetRequisite(DataTreeNode requisitesTreeNode, string requisiteName)
		{
			return requisitesTreeNode.GetSingleNode(requisiteName).Value;
		}

		private void SaveRequisites(DataTreeNode reqisitesTreeNode)
		{
			fileStreamWriter.WriteLine(@"/{0},{1}", GetRequisite(reqisitesTreeNode, "Тип_актуализации"), GetRequisite(reqisitesTreeNode, "Код_кредитной_организации_по_ОКПО"));
			foreach (var node in reqisitesTreeNode.GetNodeList("*"))
			{
				// Reads the schema's o entry, not io. A requisite line is skipped only when both
				// the lexeme and the value are empty.
				var io = node.CorrespondingSchemaTreeNode.GetSingleNode("o");
				var requisiteLine = (io == null ? "" : io.GetAttribute("lexeme")) + "," + node.Value;
				if (requisiteLine != ",")
					fileStreamWriter.WriteLine(requisiteLine);
			}
		}

		private void SaveLine(DataTreeNode lineTreeNode)
		{
			// The row starts with the last four characters of its node name.
			var sb = new StringBuilder(GetLineNumber(lineTreeNode));

			int colunmNumber = 2;
			foreach (var variable in lineTreeNode.GetNodeList("*"))
			{
				var activity = new ActivityAllForms(variable.Name, variable.Value);
				var value = activity.Value;
				// An empty or quoted-empty value drops the whole row, including columns already
				// built.
				if (value == "" || value == "\"\"" || value == "''")
					return;
				// Pads missing columns with 0. The counter starts at 2, so the first column
				// expected is 3, and columns 3 and 5 give ,v3,0,v5.
				while ((++colunmNumber) < activity.ColumnNumber)
					sb.Append(",0");
				sb.Append("," + value);
			}

			fileStreamWriter.WriteLine(sb.ToString());
		}

		private static string GetLineNumber(DataTreeNode lineTreeNode)
		{
			var name = lineTreeNode.Name;
			// A name shorter than four characters makes Substring throw.
			return name.Substring(name.Length - 4, 4);
		}
	}
}
