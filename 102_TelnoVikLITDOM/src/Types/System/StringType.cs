/*
 * Rejects values longer than a maximum length that is read once at construction, from either the
 * schema node or a type description.
 */
using System;
using TelnoVik.LIT.DOM.Helpers;
using TelnoVik.LIT.DOM.Storage;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
	public class StringType : AtomType
	{
		public StringType(SchemaTreeNode schemaTreeNode)
			: base(schemaTreeNode)
		{
			maxLength = schemaTreeNode.MaxLength;
		}

		public StringType(FastChecker.TypeDescription typeDescription)
			: base(typeDescription)
		{
			maxLength = typeDescription.MaxLength;
		}

		protected override CheckResult CheckValue(string value)
		{
			// A length equal to the maximum passes. The error result also carries the value
			// itself.
			if ( value.Length > maxLength )
				return new CheckResult(String.Format("Длина значения ({0}) превышает максимально допустимую ({1})", value.Length, maxLength), value, ErrorLevel.Error);
			return new CheckResult();
		}

		private readonly int maxLength;
	}
}
