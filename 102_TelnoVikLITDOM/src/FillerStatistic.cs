/*
 * Builds a statistic form tree from up to six bookkeeping form trees. FillStatisticDataTree first
 * runs FillStatisticDataTreeChecker, then returns either the filled tree or the checker's errors.
 * Fill creates the Реквизиты and Показатели subtrees and walks their leaves. Requisites come from
 * the first supplied form, while indicators come from the form whose number is encoded in the leaf
 * name. Resolver maps each leaf name to a bookkeeping element name, and an empty mapping means the
 * leaf has no source.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class FillStatisticDataTreeResult
	{
		public FillStatisticDataTreeResult(DataTree statisticDataTree)
		{
			Succeeded = true;
			Errors = new StringCollection();
			StatisticDataTree = statisticDataTree;
		}

		public FillStatisticDataTreeResult(StringCollection errors)
		{
			Succeeded = false;
			Errors = errors;
			StatisticDataTree = null;
		}

		public bool Succeeded { get; private set; }
		public StringCollection Errors { get; private set; }
		public DataTree StatisticDataTree { get; private set; }
	}

	// Организация, заполняющая дерево статистической формы по деревьям бухгалтерских форм
	public class FillerStatistic
	{
		private const string allLeavesOfNode = "descendant::*[not (child::*)]";

		private readonly Schema statisticSchema;
		/// <summary>
		/// Set from the checker before Fill runs; Fill uses it to index dataTreeList.
		/// </summary>
		private int firstFormNumber;

		public FillerStatistic(Schema statisticSchema)
		{
			this.statisticSchema = statisticSchema;
		}

		// Проверяет наличие необходимых данных в бухгалтерских формах и возвращает дерево статистической формы
		public FillStatisticDataTreeResult FillStatisticDataTree(DataTree bookTree1, DataTree bookTree2,
																 DataTree bookTree3, DataTree bookTree4,
																 DataTree bookTree5, DataTree bookTree6)
		{
			DataTree[] dataTreeList = new[] {bookTree1, bookTree2, bookTree3, bookTree4, bookTree5, bookTree6};
			var checker = new FillStatisticDataTreeChecker(dataTreeList);
			checker.Check();
			firstFormNumber = checker.FirstFormNumber;
			return checker.Succeeded
					   ? new FillStatisticDataTreeResult(Fill(dataTreeList))
					   : new FillStatisticDataTreeResult(checker.Errors);
		}

		private DataTree Fill(DataTree[] dataTreeList)
		{
			DataTree statisticDataTree = CreateStatisticDataTree();
			var resolver = new Resolver();

			foreach (DataTreeNode statisticNode in GetRequisitesNodeList(statisticDataTree))
			{
				string statisticNodeName = statisticNode.Name;
				// Year and period number are derived from dates. Every other requisite is copied
				// under its resolved name, and one with an empty mapping is left untouched.
				switch (statisticNodeName)
				{
					case "Год_за_который_подается_форма":
						statisticNode.Value = SetYear(dataTreeList[firstFormNumber]);
						break;

					case "Номер_отчетного_периода":
						statisticNode.Value = SetPeriodNumber(dataTreeList[firstFormNumber]);
						break;

					default:
						{
							string bookkeepingName = resolver.Resolve(statisticNodeName);
							if (bookkeepingName == "")
							{
								continue;
							}
							statisticNode.Value = GetValue(dataTreeList[firstFormNumber], bookkeepingName);
							break;
						}
				}
			}

			foreach (DataTreeNode statisticNode in GetActivitiesNodeList(statisticDataTree))
			{
				string statisticNodeName = statisticNode.Name;
				int indexDataTree = GetParentFormIndex(statisticNodeName);
				// A leaf that points at an absent form is blanked, and one with no mapping becomes
				// "0". An index outside 0–5 leaves the value as it was created.
				if (indexDataTree >= 0 && indexDataTree < 6 && dataTreeList[indexDataTree] == null)
				{
					statisticNode.Value = "";
					continue;
				}
				string bookkeepingName = resolver.Resolve(statisticNodeName);
				if (bookkeepingName == "")
				{
					statisticNode.Value = "0";
					continue;
				}
				if (indexDataTree >= 0 && indexDataTree < 6)
				{
					statisticNode.Value = GetValue(dataTreeList[indexDataTree], bookkeepingName);
				}
			}

			return statisticDataTree;
		}

		private static int GetParentFormIndex(string nodeName)
		{
			// The form number is the name's eighth character, so a name whose eighth character is
			// 3 gives index 2. A non-digit leaves the parsed value at 0 and gives -1.
			if (nodeName.Length < 8)
				return -1;
			int index;
			int.TryParse(nodeName.Substring(7, 1), out index);
			return index - 1;
		}

		private static string GetValue(DataTree dataTree, string name)
		{
			DataTreeNode dtNode = dataTree.RootNode.GetSingleNode("//" + name);
			// A missing node or an empty value is written as "0".
			return dtNode == null || string.IsNullOrEmpty(dtNode.Value) ? "0" : dtNode.Value;
		}

		private static List<DataTreeNode> GetRequisitesNodeList(DataTree statisticDataTree)
		{
			return statisticDataTree.RootNode.GetSingleNode("//Реквизиты").SelectNodeList(allLeavesOfNode);
		}

		private static List<DataTreeNode> GetActivitiesNodeList(DataTree statisticDataTree)
		{
			return statisticDataTree.RootNode.GetSingleNode("//Показатели").SelectNodeList(allLeavesOfNode);
		}

		private DataTree CreateStatisticDataTree()
		{
			var statisticDataTree = new DataTree(statisticSchema, null);
			statisticDataTree.CreateRootNode();

			statisticDataTree.RootNode.CreateSubtree("Реквизиты");
			statisticDataTree.RootNode.CreateSubtree("Показатели");

			return statisticDataTree;
		}

		private static string SetYear(DataTree sourceDataTree)
		{
			string dateOnBegin = sourceDataTree.RootNode.GetSingleNode("//Начало_отчетного_периода").Value;
			// Expects dd.mm.yyyy at the start and takes the four year characters; a shorter value
			// gives an empty year.
			return dateOnBegin.Length >= 10
					? dateOnBegin.Substring(6, 4)
					: "";
		}

		private static string SetPeriodNumber(DataTree sourceDataTree)
		{
			string dateOnEnd = sourceDataTree.RootNode.GetSingleNode("//Конец_отчетного_периода").Value;
			int month;
			if (!int.TryParse(dateOnEnd.Length < 5 ? "" : dateOnEnd.Substring(3, 2), out month))
			{
				return "";
			}
			// The month characters at positions 3–4, divided by 3, give the quarter for
			// quarter-end months: 03 gives 1, 06 gives 2 and 12 gives 4. Unparsable input gives an
			// empty string.
			return (month/3).ToString();
		}
	}
}
