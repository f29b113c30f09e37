/*
 * Validates a data subtree against its schema for one category. Check first walks the tree to
 * count its nodes, then reports three times that count through TotalNodesCount, because each of
 * the three checking walks raises NodeChecked once per node as it leaves it. The walks run in
 * order: a category check that aborts by exception, a value-type check, and formula checks. Type
 * and formula failures are recorded as errors on the nodes. The category and checkCommon fields
 * set by Check decide, through NeedCheck, which schema nodes the later walks examine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM
{
	public class Checker
	{
		public delegate void TotalNodesCountFunc(int count);

		public delegate void NodeCheckedFunc();

		public void Check(DataTreeNode dataTreeNode, Category category, bool checkCommon)
		{
			totalNodesCount = 0;
			this.category = category;
			this.checkCommon = checkCommon;
			typesBase = dataTreeNode.DataTree.TypesBase;
			CreateWalk(OnEnterDataNode_Counting, false).Do(dataTreeNode);
			if (TotalNodesCount != null)
			{
				// For example, a tree of 10 nodes reports 30, which matches the NodeChecked events
				// the three walks below raise.
				TotalNodesCount(totalNodesCount*3);
			}
			CreateWalk(OnEnterDataNode_CheckCategory, true).Do(dataTreeNode);
			CreateWalk(OnEnterDataNode_CheckType, true).Do(dataTreeNode);
			CreateWalk(OnEnterDataNode_Check, true).Do(dataTreeNode);
		}

		public event TotalNodesCountFunc TotalNodesCount;
		public event NodeCheckedFunc NodeChecked;

		private int totalNodesCount;
		private TypesBase typesBase;
		private Category category;
		private bool checkCommon;

		public void OnEnterDataNode_Counting(DataTreeNode dataTreeNode)
		{
			totalNodesCount++;
		}

		public void OnLeaveDataNode_NodeProcessed(DataTreeNode dataTreeNode)
		{
			if (NodeChecked != null)
			{
				NodeChecked();
			}
		}

		public void OnEnterDataNode_CheckCategory(DataTreeNode dataTreeNode)
		{
			var category = dataTreeNode.CorrespondingSchemaTreeNode.Category;
			// Throws on the first node whose schema category is neither None nor the requested
			// one, which ends Check before the type and formula walks run.
			if (category != this.category && category != Category.None)
			{
				throw new InvalidOperationException("В дереве данных присутствуют узлы другой категории");
			}
		}

		public void OnEnterDataNode_CheckType(DataTreeNode dataTreeNode)
		{
			// Documents in these two schema namespaces are checked by TypesCollection for the
			// node's schema type, and each failed result becomes an error at its own level. Other
			// documents are checked against the schema's type attribute instead.
			if (dataTreeNode.DataTree.CorrespondingSchema.Namespace == "http://www.kontur-extern.ru/schema/dom/data" ||
				dataTreeNode.DataTree.CorrespondingSchema.Namespace == "http://www.kontur-extern.ru/schema/dom/format")
			{
				foreach (CheckResult result in new TypesCollection().GetItem(dataTreeNode.CorrespondingSchemaTreeNode).
					Check(dataTreeNode).Where(result => !result.Succeeded))
				{
					dataTreeNode.AddError(result.Description, result.ErrorLevel);
				}
			}
			else
			{
				SchemaTreeNode schemaTreeNode = dataTreeNode.CorrespondingSchemaTreeNode;
				if (!NeedCheck(schemaTreeNode))
				{
					return;
				}
				string schemaType = schemaTreeNode.GetAttribute("type");
				if (schemaType == "")
				{
					return;
				}
				if (dataTreeNode.DataTree.TypesBase == null)
				{
					return;
				}
				CheckResult internalCheckResult = dataTreeNode.DataTree.TypesBase.GetType(schemaType).Check(dataTreeNode.Value);
				if (!internalCheckResult.Succeeded)
				{
					string typeErrorLevel = schemaTreeNode.GetAttribute("type_error_level");
					ErrorLevel errorLevel = internalCheckResult.ErrorLevel;
					// A non-empty type_error_level attribute on the schema node overrides the
					// level that the type check reported.
					if (typeErrorLevel != "")
					{
						errorLevel = ErrorLevel.Parse(typeErrorLevel);
					}
					dataTreeNode.AddError(internalCheckResult.Description, errorLevel);
				}
			}
		}

		public void OnEnterDataNode_Check(DataTreeNode dataTreeNode)
		{
			// Gathers every formula that applies to this node, then runs them all against it; each
			// formula records its own errors.
			List<CheckableFormula> checkFormulas = new List<CheckableFormula>();

			SchemaTreeNode schemaTreeNode = dataTreeNode.CorrespondingSchemaTreeNode;
			if (checkCommon && schemaTreeNode.Category == Category.None)
			{
				if (schemaTreeNode.GetSingleNode("formula") != null)
				{
					checkFormulas.Add(new NodeFormula(schemaTreeNode, typesBase));
				}
			}

			foreach (SchemaTreeNode checkNode in schemaTreeNode.GetNodeList("check").Where(NeedCheck))
			{
				checkFormulas.AddRange(checkNode.GetNodeList("formula").Select(
					formula => new CheckFormula(formula)));
			}

			var existingDataNodesNames = new HashSet<string>();
			foreach (DataTreeNode dataTreeNodeChild in dataTreeNode.GetNodeList("*"))
			{
				existingDataNodesNames.Add(dataTreeNodeChild.Name);
				SchemaTreeNode childSchemaTreeNode = dataTreeNodeChild.CorrespondingSchemaTreeNode;
				if (!NeedCheck(childSchemaTreeNode))
				{
					continue;
				}
				// Adds the Imperative presence formula of each present child in a checked
				// category. The second argument is true only when the Syntax category is being
				// checked.
				var formula = childSchemaTreeNode.GetPresenceFormula(PresenceState.Imperative, category == Category.Syntax);
				if (formula != null)
				{
					checkFormulas.Add(formula);
				}
			}

			// Schema children that have no data child of the same name contribute their Redundant
			// presence formula, if they have one.
			checkFormulas.AddRange(schemaTreeNode.GetNonVirtualChildNodeList()
				.Where(n => { return !existingDataNodesNames.Contains(n.GetAttribute("name")) && NeedCheck(n);}).
				Select(childSchemaTreeNode => childSchemaTreeNode.GetPresenceFormula(PresenceState.Redundant, false)).
				Where(
					presenceFormula => presenceFormula != null));

			foreach (CheckableFormula checkFormula in checkFormulas)
			{
				checkFormula.Check(dataTreeNode);
			}
		}

		private Step CreateWalk(Step.ActionFunc enterFunc, bool notifyNodeProcessed)
		{
			return !notifyNodeProcessed
					? new RecursiveStep("*", enterFunc, null)
					: new RecursiveStep("*", enterFunc, OnLeaveDataNode_NodeProcessed);
		}

		private bool NeedCheck(SchemaTreeNode schemaTreeNode)
		{
			return category == schemaTreeNode.Category || (checkCommon && schemaTreeNode.Category == Category.Common);
		}
	}
}
