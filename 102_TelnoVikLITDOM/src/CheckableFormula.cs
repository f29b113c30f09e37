/*
 * Evaluates a schema formula against a data node and passes a non-null result to the subclass's
 * InternalCheck. A null result skips the check, and any exception becomes an error carrying its
 * message.
 */
using System;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public abstract class CheckableFormula : Formula
	{
		public CheckableFormula(SchemaTreeNode schemaTreeNode)
			: base(schemaTreeNode)
		{
		}

		public void Check(DataTreeNode dataTreeNode)
		{
			try
			{
				var calculatedValue = Calculate(dataTreeNode);
				if (calculatedValue == null)
				{
					return;
				}
				InternalCheck(dataTreeNode, calculatedValue);
			}
			catch (Exception exception)
			{
				AddError(dataTreeNode, exception.Message);
			}
		}

		protected abstract void InternalCheck(DataTreeNode dataTreeNode, object calculatedValue);
	}
}
