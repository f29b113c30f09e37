/*
 * Minimal concrete DataType that keeps the base's normalization and checks. Strings pass through
 * unchanged, and objects convert back with ToString.
 */
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class MeaninglessAbstractClassImplementor : DataType
	{
		public MeaninglessAbstractClassImplementor(SchemaTreeNode schemaTreeNode)
			: base(schemaTreeNode, false)
		{
		}

		public override string Object2String(object value)
		{
			return value.ToString();
		}

		public override object String2Object(string value)
		{
			return value;
		}
	}
}
