/*
 * Combines the conditions built from an XML element's child elements into one AND or OR condition.
 * The inherited Not flag inverts the final result. Match checks the children in order and stops at
 * the first child that decides the outcome.
 */
using System.Collections.Generic;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
	public class GroupFormatBindingCondition : FormatBindingCondition
	{
		public GroupFormatBindingCondition(XmlElement element)
			: base(element)
		{
		}

		public GroupFormatBindingCondition(bool or, List<FormatBindingCondition> conditions, bool not)
			: base(not)
		{
			Init(or, conditions);
		}

		public bool Or { get; private set; }

		public List<FormatBindingCondition> Conditions { get; private set; }

		protected override void Init(XmlElement element)
		{
			base.Init(element);
			var conditions = new List<FormatBindingCondition>();
			// SelectNodes("*") returns every child element, and Create builds a condition for each
			// one, so groups can nest inside groups.
			foreach (XmlElement node in element.SelectNodes("*") ?? throw new System.Exception("Invalid XML"))
				conditions.Add(FormatBindingCondition.Create(node));
			Init(element.GetAttribute("or") == "true", conditions);
		}

		private void Init(bool or, List<FormatBindingCondition> conditions)
		{
			Or = or;
			Conditions = conditions ?? new List<FormatBindingCondition>();
		}

		public override bool Match(Attributes attributes, string gfv)
		{
			// With no children, AND gives true and OR gives false before Not is applied. Otherwise
			// the result is that of the last child checked.
			var conditionResult = !Or;
			foreach (var condition in Conditions)
			{
				conditionResult = condition.Match(attributes, gfv);
				if (Or)
				{
					if (conditionResult)
						break;
				}
				else if (!conditionResult)
					break;
			}

			return Not ? !conditionResult : conditionResult;
		}
	}
}
