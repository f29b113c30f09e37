/*
 * Type whose values must match a pattern from the regular_expression attribute. When the length
 * attribute is set, values must also stay within that many characters.
 */
using System;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Helpers;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class RegularExpressionType : DataType
	{
		private readonly Regex regex;
		private readonly int length;

		public RegularExpressionType(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode, false)
		{
			string regexString = schemaTreeNode.GetAttribute("regular_expression");
			if (regexString.Length == 0)
				throw new InvalidOperationException("У узла type отсутствует обязательный атрибут regular_expression");
			regex = new Regex(regexString);
			// A value of -1 means there is no length limit.
			length = -1;
			string lengthString = schemaTreeNode.GetAttribute("length");
			if (lengthString.Length > 0)
				length = Convert.ToInt32(lengthString);
			schemaTreeNode.GetAttribute("description");
		}

		public override string Object2String(object value)
		{
			return value.Return(v => v.ToString());
		}

		public override object String2Object(string value)
		{
			return (value == "" && CanBeEmpty) ? "" : value;
		}


		protected override CheckResult EmptylessAllowValue(string value)
		{
			if (length >= 0 && value.Length > length)
				return new CheckResult("Превышена допустимая длина " + length + ".", value, ErrorLevel);
			// Length is checked before the pattern. Match is not anchored, so a pattern without ^
			// and $ accepts any value containing a match; for example, \d{3} accepts "ab123".
			if (!regex.Match(value).Success)
				return new CheckResult("Нарушен формат.", value, ErrorLevel);
			return new CheckResult();
		}
	}
}
