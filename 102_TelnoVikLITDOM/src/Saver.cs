/*
 * Base class for exporters that write a data tree as text lines in code page 866. A subclass
 * supplies the walk through CreateWalk, and the walk's callbacks write through the shared
 * fileStreamWriter field set by Save. The default data walk writes one line per saveable io entry
 * when it enters a node, and the io ending text when it leaves. Subclasses change the line layout
 * through FormatString and the lexeme through GetSavingLexeme.
 */
using System.IO;
using System.Linq;
using System.Text;

using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	public abstract class Saver : ISaver
	{
		/// <summary>
		/// Shared by all walk callbacks and valid only while a Save call is running its walk.
		/// </summary>
		protected StreamWriter fileStreamWriter;

		public void Save(DataTreeNode dataTreeNode, string filename)
		{
			// Overwrites an existing file, and disposing the writer at the end closes it.
			using (fileStreamWriter = new StreamWriter(filename, false, Encoding.GetEncoding(866)))
			{
				var step = CreateWalk();
				step.Do(dataTreeNode);
			}
		}

		public void Save(DataTreeNode dataTreeNode, Stream stream)
		{
			// The writer is flushed and dropped but not disposed, so the caller's stream stays
			// open.
			fileStreamWriter = new StreamWriter(stream, Encoding.GetEncoding(866));
			var step = CreateWalk();
			step.Do(dataTreeNode);
			fileStreamWriter.Flush();
			fileStreamWriter = null;
		}

		public string GetCorrectFileName(DataTreeNode dataTreeNode)
		{
			throw new System.NotSupportedException();
		}

		protected abstract Step CreateWalk();

		/// <summary>
		/// A node is exported unless its schema io entry has a formula that evaluates to false. No
		/// schema node, no io entry or an empty formula all allow the node.
		/// </summary>
		protected virtual bool AllowNode(DataTreeNode dataTreeNode)
		{
			var schemaNode = dataTreeNode.CorrespondingSchemaTreeNode;
			if (schemaNode == null)
				return true;
			var ioNode = schemaNode.GetSingleNode("io");
			if (ioNode == null)
				return true;
			var exportConditionFormula = ioNode.GetAttribute("formula");
			if (exportConditionFormula == "")
				return true;
			var dataTree = dataTreeNode.DataTree;
			// The formula must return a bool, or the cast throws.
			var calculatedAllow = (bool)dataTree.Calculator.Calculate(dataTreeNode, null, dataTree.Settings, exportConditionFormula);
			return calculatedAllow;
		}

		protected virtual string FormatString(string lexeme, string value)
		{
			return "";
		}

		protected virtual string GetSavingLexeme(string lexeme, bool multiple)
		{
			return lexeme;
		}

		protected RecursiveStep CreateDataWalk()
		{
			return new RecursiveStep("*", OnEnterDataNode, OnLeaveDataNode);
		}

		protected virtual void OnEnterDataNode(DataTreeNode dataTreeNode)
		{
			var schemaNode = dataTreeNode.CorrespondingSchemaTreeNode;
			// Only io entries of Syntax or Common category produce output.
			var ioNodes = schemaNode.GetNodeList("io").Where(NeedSave);
			foreach (var ioNode in ioNodes)
			{
				var lexeme = ioNode.GetAttribute("lexeme");
				if (!string.IsNullOrEmpty(lexeme))
				{
					var isMultiple = "true" == schemaNode.GetAttribute("multiple");
					lexeme = GetSavingLexeme(lexeme, isMultiple);
				}
				// A saving_lexeme child overrides the lexeme worked out above.
				var savingLexemeNode = ioNode.GetSingleNode("saving_lexeme");
				if (savingLexemeNode != null)
				{
					var savingLexemeFormula = new SavingLexemeFormula(savingLexemeNode);
					lexeme = savingLexemeFormula.CalculateLexeme(dataTreeNode);
				}
				// AllowNode is evaluated once per saveable io entry, after the lexeme is resolved.
				if (!string.IsNullOrEmpty(lexeme) && AllowNode(dataTreeNode))
					fileStreamWriter.WriteLine(FormatString(lexeme, dataTreeNode.Value));
			}
		}

		protected void OnLeaveDataNode(DataTreeNode dataTreeNode)
		{
			// Only the first io entry's ending is written, once, after the node's children.
			var schemaNode = dataTreeNode.CorrespondingSchemaTreeNode.GetSingleNode("io");
			if (schemaNode == null)
				return;
			var endingString = schemaNode.GetAttribute("ending");
			if (!string.IsNullOrEmpty(endingString))
				fileStreamWriter.WriteLine(endingString);
		}

		protected static bool NeedSave(SchemaTreeNode schemaTreeNode)
		{
			var category = schemaTreeNode.Category;
			return category == Category.Syntax || category == Category.Common;
		}
	}
}
