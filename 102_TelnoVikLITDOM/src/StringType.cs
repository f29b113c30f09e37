/*
 * Free-text type with an optional maximum length from the length attribute, where -1 marks no
 * limit. Normalize converts non-empty values to upper case.
 */
using System;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class StringType : DataType
	{
		private readonly int maxLength;

		public StringType(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode, false)
		{
			string maWttribute = schemaTreeNode.GetAttribute("length");
			if (maWttribute != "")
			{
				maxLength = Convert.ToInt32(maWttribute);
				return;
			}
			maxLength = -1;
		}

		public override string Object2String(object value)
		{
			return value.ToString();
		}

		public override object String2Object(string value)
		{
			return (value == "" && CanBeEmpty) ? "" : value;
		}

		protected override string EmptylessNormalize(string value)
		{
			// ToUpper uses the current culture's casing rules.
			return value.ToUpper();
		}

		protected override CheckResult EmptylessAllowValue(string value)
		{
			// A value exactly maxLength characters long passes.
			return (maxLength < 0 || value.Length <= maxLength) ? new CheckResult() : new CheckResult("Превышена допустимая длина " + maxLength + ".", value, ErrorLevel);
		}
	}
}
