/*
 * Exports the Statistics 18 report as semicolon-separated lines. The service part supplies the
 * batch number, the sender part writes a header line with the OKPO code, and the report contents
 * use the default data walk. The current section number, OKPO code and batch number are kept in
 * fields shared by the callbacks.
 */
using System.Text.RegularExpressions;

namespace TelnoVik.LIT.DOM
{
	/// <summary>
	/// Класс сохранения в ASCII-формате для Статистики_18 (Оборот международных)
	/// </summary>
	public class SaverStatistics18 : Saver
	{
		protected override Step CreateWalk()
		{
			return new Step(@".")
				.AddChildStep(new Step("Служебная_часть", OnEnterServicePart))
				.AddChildStep(new Step("Информационная_часть")
					.AddChildStep(new Step("Сведения_об_отправителе", OnEnterSenderInfo))
					.AddChildStep(new Step("Содержание_отчета")
						.AddChildStep(CreateDataWalk())
						)
				);
		}

		protected override string FormatString(string lexeme, string value)
		{
			// Example: section 2, OKPO 123, lexeme A and value 1,5 give 2;123;;A;1;5.
			value = value.Replace(',', ';');
			return sectionNumber + ";" + requisiteOKPO + ";;" + lexeme + ";" + value;
		}

		private void OnEnterServicePart(DataTreeNode dataTreeNode)
		{
			// The typed value must be a decimal; 7 becomes 007. The section counter restarts at 0
			// for the header line.
			batchNumber = ((decimal)dataTreeNode.GetSingleNode("Номер_пачки").TypedValue).ToString("000");
			sectionNumber = 0;
		}

		private void OnEnterSenderInfo(DataTreeNode dataTreeNode)
		{
			requisiteOKPO = dataTreeNode.GetSingleNode("ОКПО").Value;
			fileStreamWriter.WriteLine("{0};;;{1};;;;;;;;;;{2}", sectionNumber, requisiteOKPO, batchNumber);
		}

		protected override void OnEnterDataNode(DataTreeNode dataTreeNode)
		{
			var nodeName = dataTreeNode.Name;
			// The pattern is unanchored and case-insensitive. Any name containing it, such as
			// X_Раздел_3, sets section 3 for this node and every later line until the next match.
			var regex = new Regex(@"Раздел_(\d+)", RegexOptions.IgnoreCase);
			var match = regex.Match(nodeName);
			if (match.Success)
			{
				sectionNumber = int.Parse(match.Groups[1].Value);
			}
			base.OnEnterDataNode(dataTreeNode);
		}

		private string requisiteOKPO;
		private string batchNumber;
		private int sectionNumber;
	}
}
