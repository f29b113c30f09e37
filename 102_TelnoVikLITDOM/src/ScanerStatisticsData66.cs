/*
 * Turns one statistics form element into a token stream by chaining two scanners through
 * CompoundScaner. The first scanner emits the fixed set of file requisites. The second emits one
 * token per distinct "field" child, and the names table can replace a field's name before it
 * becomes the token name.
 */
using System;
using System.Collections;
using System.Xml;

namespace TelnoVik.LIT.DOM
{
	public class ScanerStatisticsData66 : CompoundScaner
	{
		public ScanerStatisticsData66(XmlElement formElement, Hashtable names) : base(new IScaner[]{new FileRequisitiesScaner(formElement), new ActivitiesScaner(formElement, names)})
		{
		}

		private class FileRequisitiesScaner : DataScaner
		{
			public FileRequisitiesScaner(XmlElement formElement)
			{
				foreach (string name in new[]{"ИдПол", "Год", "Период", "ТипАктуализации", "ОКПО", "ОКЕИ", "ОКВЭД", "ОКФС", "ОКОПФ", "ОКАТО", "ИНН", "ОКОГУ"})
				{
					tokens.Add(new Token(name, GetRequisite(formElement, name), new InnerDataErrorSourceBuilder()));
				}
			}
		}

		private class ActivitiesScaner : IScaner
		{
			private readonly Hashtable names;
			/// <summary>
			/// Keys are ActivityAllForms objects, so both the duplicate check and the order tokens
			/// come out in depend on how that type compares; the values stay null.
			/// </summary>
			private readonly SortedList activitiesList;
			private int activitiesIndex;

			public ActivitiesScaner(XmlElement formElement, Hashtable names)
			{
				this.names = names;
				activitiesList = new SortedList();
				foreach (XmlElement elActivity in formElement.SelectNodes("field"))
				{
					var activity = new ActivityAllForms(elActivity.GetAttribute("code"), elActivity.GetAttribute("value"));
					// The Contains check is needed because SortedList.Add throws for a key that is
					// already present.
					if (!activitiesList.Contains(activity))
					{
						activitiesList.Add(activity, null);
					}
				}
			}

			public Token NextToken()
			{
				if (activitiesIndex < activitiesList.Count)
				{
					var activity = (ActivityAllForms) activitiesList.GetKey(activitiesIndex);
					var name = activity.Name;
					// The Hashtable indexer returns null for a missing key, so field names without
					// a rename pass through unchanged.
					var rename = (string) names[name];
					if (rename != null)
					{
						name = rename;
					}

					++activitiesIndex;
					return new Token(name, activity.Value, new InnerDataErrorSourceBuilder());
				}

				return Token.EOF;
			}
		}
	}
}
