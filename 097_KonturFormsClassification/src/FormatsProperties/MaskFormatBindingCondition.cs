/*
 * Tests one attribute value, or the gfv argument when the parameter is "id", against a mask read
 * from XML. A mask with none of the listed special characters is compared as a plain string. Any
 * other mask becomes a regex anchored at both ends.
 */
using System.Text.RegularExpressions;
using System.Xml;

namespace Kontur.FormsClassification.FormatsProperties
{
	public class MaskFormatBindingCondition : FormatBindingCondition
	{
		public MaskFormatBindingCondition(XmlElement element)
			: base(element)
		{
		}

		public MaskFormatBindingCondition(string maskParam, string maskRegexp, bool not)
			: base(not)
		{
			Init(maskParam, maskRegexp);
		}

		public string MaskParam { get; private set; }

		public string MaskValue { get; private set; }

		public Regex MaskRegexp { get; private set; }

		protected override void Init(XmlElement element)
		{
			base.Init(element);
			Init(string.Intern(element.GetAttribute("mask-param")), string.Intern(element.GetAttribute("mask-regexp")));
		}

		private void Init(string maskParam, string maskRegexp)
		{
			MaskParam = maskParam;
			// Exactly one of MaskValue and MaskRegexp gets set. For example, "ABC" stays a
			// literal, while "A.C" becomes ^A.C$.
			if (maskRegexp.IndexOfAny(regexSpecials) >= 0)
				MaskRegexp = new Regex("^" + maskRegexp + "$", RegexOptions.Compiled);
			else
				MaskValue = maskRegexp;
		}

		public override bool Match(Attributes attributes, string gfv)
		{
			var value = MaskParam == "id" ? gfv : attributes.FindValue(MaskParam);
			// A missing or empty value fails even when Not is set, so Not never turns an absent
			// value into a match.
			if (string.IsNullOrEmpty(value))
				return false;
			if (MaskValue != null)
				return Not ? MaskValue != value : MaskValue == value;
			return Not ? !MaskRegexp.IsMatch(value) : MaskRegexp.IsMatch(value);
		}

		
		private static readonly char[] regexSpecials = { '\\', '[', ']', '{', '}', '*', '?', '(', ')', '|', '.' };
	}
}
