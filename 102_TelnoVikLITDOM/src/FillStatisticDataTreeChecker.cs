/*
 * Checks that the bookkeeping forms supplied for a statistic form agree on their shared
 * requisites. The constructor picks the first non-null of six slots as the reference form. Check
 * then requires each listed requisite to be filled in the reference form and in every later
 * supplied form, with the same value as the reference. Problems are collected as messages in
 * Errors rather than thrown, and Succeeded is true only when no message was added.
 */
using System.Collections.Specialized;

namespace TelnoVik.LIT.DOM
{
	internal class FillStatisticDataTreeChecker
	{
		private readonly DataTree[] dataTreeList;

		public FillStatisticDataTreeChecker(DataTree[] dataTreeList)
		{
			this.dataTreeList = dataTreeList;
			Errors = new StringCollection();
			FirstFormNumber = SetFirstFormNumber();
		}

		public StringCollection Errors { get; private set; }
		public int FirstFormNumber { get; private set; }

		public bool Succeeded
		{
			get { return Errors.Count == 0; }
		}

		private int SetFirstFormNumber()
		{
			// Always inspects exactly six slots, so the array passed in needs at least six
			// elements; -1 means all six were null.
			for (int i = 0; i < 6; i++)
			{
				if (dataTreeList[i] != null)
				{
					return i;
				}
			}
			return -1;
		}

		public void Check()
		{
			CheckRequisite("Признак_отчетного_периода");
			CheckRequisite("Начало_отчетного_периода");
			CheckRequisite("Конец_отчетного_периода");
			CheckRequisite("Код_по_ОКПО");
			CheckRequisite("Единица_измерения_по_классификатору_ОКЕИ");
			// The activity code that gets compared depends on whether the reference form has a
			// non-empty ОКВЭД node; if it does not, the ОКДП code is required instead.
			if (FirstFormHasОКВЭД())
			{
				CheckRequisite("Код_основного_вида_деятельности_по_ОКВЭД");
			}
			else
			{
				CheckRequisite("Код_основного_вида_деятельности_по_ОКДП");
			}
		}

		private bool FirstFormHasОКВЭД()
		{
			if (dataTreeList[FirstFormNumber] == null)
			{
				return false;
			}
			if (dataTreeList[FirstFormNumber].RootNode.GetSingleNode("//Код_основного_вида_деятельности_по_ОКВЭД") == null)
			{
				return false;
			}
			return dataTreeList[FirstFormNumber].RootNode.GetSingleNode("//Код_основного_вида_деятельности_по_ОКВЭД").Value != "";
		}

		private void CheckRequisite(string reqName)
		{
			string staticValue = GetValue(reqName, FirstFormNumber);
			if (string.IsNullOrEmpty(staticValue))
			{
				Errors.Add(string.Format("Реквизит \"{0}\" в бухгалтерской форме №{1} незаполнен.",
										 GetUserFriendlyRequisiteName(reqName), FirstFormNumber + 1));
			}
			// Later forms are compared only when supplied. An empty value is reported once and
			// skips the comparison. Form numbers in the messages are the slot index plus one.
			for (int i = FirstFormNumber + 1; i < 6; i++)
			{
				if (dataTreeList[i] != null)
				{
					string staticXmlValue = GetValue(reqName, i);
					if (string.IsNullOrEmpty(staticXmlValue))
					{
						Errors.Add(string.Format("Реквизит \"{0}\" в бухгалтерской форме №{1} незаполнен.",
												 GetUserFriendlyRequisiteName(reqName), i + 1));
						continue;
					}

					if (staticXmlValue != staticValue)
					{
						Errors.Add(
							string.Format(
								"Значение реквизита \"{0}\" из бухгалтерской формы №{1} отличается от значения указанного в форме №{2}",
								GetUserFriendlyRequisiteName(reqName), i + 1, FirstFormNumber + 1));
					}
				}
			}
		}

		private string GetUserFriendlyRequisiteName(string reqName)
		{
			return reqName.Replace('_', ' ');
		}

		private string GetValue(string nodeName, int dataTreeIndex)
		{
			// A missing node adds its own error and returns null, which CheckRequisite then also
			// reports as unfilled.
			DataTreeNode dataTreeNode = dataTreeList[dataTreeIndex].RootNode.GetSingleNode("//" + nodeName);
			if (dataTreeNode == null)
			{
				Errors.Add(string.Format("Запрошен отсутствующий в бухгалтерской форме №{0} реквизит \"{1}\"", dataTreeIndex + 1,
										 GetUserFriendlyRequisiteName(nodeName)));
				return null;
			}
			return dataTreeNode.Value;
		}
	}
}
