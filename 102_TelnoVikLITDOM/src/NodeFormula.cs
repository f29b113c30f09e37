/*
 * Binds a schema node's formula to its declared data type. It is used both to compute a data
 * node's value and to check an existing value against the formula. The type attribute is required,
 * and a missing one stops construction with the node's path in the message.
 */
using System;
using System.Text;

using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public class NodeFormula : CheckableFormula
	{
		public NodeFormula(SchemaTreeNode schemaTreeNode, TypesBase typesBase)
			: base(schemaTreeNode.GetSingleNode("formula"))
		{
			var typeName = schemaTreeNode.GetAttribute("type");
			if (typeName == "")
			{
				var descriptionStringBuilder = new StringBuilder();
				// Walks up to the root and prepends each name, so Field under Section under Root
				// gives Root/Section/Field/.
				for (var node = schemaTreeNode; node != null; node = node.Parent)
					descriptionStringBuilder.Insert(0, node.GetAttribute("name") + "/");
				throw new Exception("Отсутствует обязательный атрибут type. Узел описания: " + descriptionStringBuilder);
			}
			Type = typesBase.GetType(typeName);
		}

		public DataType Type { get; }

		public bool SetValue(DataTreeNode dataTreeNode)
		{
			try
			{
				object calculatedValue;
				// A calculation error is reported with the formula description. The outer catch
				// covers failures converting or storing the result, reported with the bare
				// message. Either way the node gets an error and the method returns false.
				try
				{
					calculatedValue = Calculate(dataTreeNode);
				}
				catch (Exception e)
				{
					AddError(dataTreeNode, string.Format("Не вычислилось выражение '{0}': {1}", FormulaFriendlyDescription, e.Message));
					return false;
				}

				var value = Type.Object2String(calculatedValue);
				dataTreeNode.Value = value;
			}
			catch (Exception exception)
			{
				AddError(dataTreeNode, exception.Message);
				return false;
			}
			return true;
		}

		protected override void InternalCheck(DataTreeNode dataTreeNode, object calculatedValue)
		{
			var actualValue = dataTreeNode.Value;
			// An empty value is accepted without comparison only for types that allow emptiness.
			if (actualValue == "" && Type.CanBeEmpty)
				return;

			var calcValue = Type.Object2String(calculatedValue);
			// Both strings are parsed back to objects before comparing, so text that differs in
			// form but parses to equal objects is not reported.
			if (!Type.String2Object(actualValue).Equals(Type.String2Object(calcValue)))
				AddError(dataTreeNode,
						 string.Format(
							 "Вычисленное по формуле '{0}' значение '{1}' не совпадает с заданным '{2}'", FormulaFriendlyDescription, calcValue, actualValue));
		}
	}
}
