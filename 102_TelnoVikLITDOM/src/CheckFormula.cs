/*
 * Reports the formula's friendly description as an error whenever the result is false; a
 * non-boolean result makes the cast throw, and the base class records that as an error.
 */
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class CheckFormula : CheckableFormula
	{
		public CheckFormula(SchemaTreeNode schemaTreeNode)
			: base(schemaTreeNode)
		{
		}

		protected override void InternalCheck(DataTreeNode dataTreeNode, object calculatedValue)
		{
			if (!(bool) calculatedValue)
			{
				AddError(dataTreeNode, FormulaFriendlyDescription);
			}
		}
	}
}
