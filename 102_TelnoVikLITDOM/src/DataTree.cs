/*
 * Holds a data XML document together with the schema, types base and calculator that interpret it,
 * and hands it out as DataTreeNode wrappers. Root creation goes through DoOperation, which records
 * the operation in the open transaction builder, if any, before running it. Transactions and error
 * logs each allow one open instance at a time, matched on stop by key or by reference.
 * Serialization keeps only the XML text and the settings; deserialization parses the XML again
 * through a schema store opened from a fixed relative folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Xml;
using TelnoVik.LIT.DOM.Storage;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
	[Serializable]
	public class DataTree : ISerializable
	{
		private readonly DataXmlDocument dataXmlDocument;

		[NonSerialized] private readonly SchemaStore schemaStore;

		[NonSerialized] private Transaction.Builder transactionBuilder = null;

		[NonSerialized] private Schema schema;

		[NonSerialized] private TypesBase typesBase;

		[NonSerialized] private Calculator calculator;

		[NonSerialized] private ErrorLog errorLog = null;

		public DataTree(Schema correspondingSchema, Settings settings = null)
		{
			schema = correspondingSchema ?? throw new ArgumentNullException("correspondingSchema", "DataTree не имеет смысла без схемы. Для тестов можно использовать NullSchemaTree.");
			this.Settings = settings;
			dataXmlDocument = new DataXmlDocument(correspondingSchema.Document);
		}

		public DataTree(SchemaStore schemaStore, Settings settings)
		{
			this.Settings = settings;
			this.schemaStore = schemaStore;
			// Starts without a schema; Load or LoadXml set the schema, types base and calculator
			// from the SchemaFactory returned by the document load.
			dataXmlDocument = new DataXmlDocument(null);
		}

		public DataTree(SchemaFactory schemaFactory, Settings settings)
		{
			schema = schemaFactory.CreateSchemaTree();
			typesBase = schemaFactory.CreateTypesBase();
			calculator = schemaFactory.CreateCalculator();
			this.Settings = settings;
			// CreateSchemaTree is called a second time here only for its Document, separately from
			// the tree kept in schema.
			dataXmlDocument = new DataXmlDocument(schemaFactory.CreateSchemaTree().Document);
		}

		/// <summary>
		/// Used by Extract so the copy shares this tree's schema, types base and calculator
		/// objects.
		/// </summary>
		private DataTree(Schema schema, TypesBase typesBase, Calculator calculator, Settings settings)
		{
			this.schema = schema;
			this.typesBase = typesBase;
			this.calculator = calculator;
			this.Settings = settings;
			dataXmlDocument = new DataXmlDocument(schema.Document);
		}

		#region ISerializable Members
		public DataTree(SerializationInfo info, StreamingContext context)
		{
			var xmlString = (string)info.GetValue("dataxmldocument", typeof(string));
			Settings = (Settings)info.GetValue("settings", typeof(Settings));
			// A temporary tree parses the XML and this instance takes over its document; the
			// schema objects set on the temporary tree stay there. GetSchemaStore yields null if
			// the store cannot be opened.
			var dataTree = new DataTree(GetSchemaStore(), Settings);
			dataTree.LoadXml(xmlString);
			dataXmlDocument = dataTree.dataXmlDocument;
		}
		#endregion
		public DataTreeNode RootNode {
			get {
				return DataTreeNode.CreateTreeNode(this, dataXmlDocument.DocumentElement);
			}
		}

		public Transaction.Builder TransactionBuilder {
			get {
				return transactionBuilder;
			}
		}

		public Schema CorrespondingSchema {
			get {
				return schema;
			}
		}

		public TypesBase TypesBase {
			get {
				return typesBase;
			}
		}

		public Calculator Calculator {
			get {
				return calculator;
			}
		}

		public Settings Settings { get; }

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Flush is needed before reading the builder, otherwise output still buffered in the
			// writer would be missing from the string.
			var builder = new StringBuilder();
			var writer = XmlWriter.Create(builder);
			dataXmlDocument.WriteTo(writer);
			writer.Flush();
			var xmlString = builder.ToString();
			info.AddValue("dataxmldocument", xmlString, typeof(string));
			info.AddValue("settings", Settings, typeof(Settings));
		}

		public DataTreeNode CreateRootNode(string name)
		{
			var operation = new CreateRootOperation(this, name);
			DoOperation(operation);
			return operation.RootNode;
		}

		public DataTreeNode CreateRootNode()
		{
			// A tree built on a SchemaStore has no schema until a load supplies one.
			if(schema == null)
				throw new InvalidOperationException("Отсутствует схема");
			var operation = new CreateRootOperation(this, schema.RootDataNode.DataNodeName);
			DoOperation(operation);
			return operation.RootNode;
		}

		/// <summary>
		/// Copies the nodes matched by each XPath, with their ancestor chain, into a new tree
		/// sharing this tree's schema. With withSiblingsAndView, same-named siblings of each
		/// matched node and the nodes at the schema's view XPaths are copied as well, the siblings
		/// not matched themselves without subtrees.
		/// </summary>
		public DataTree Extract(bool withSiblingsAndView, params XPathInfo[] xpathInfoArray)
		{
			var extractedTree = new DataTree(schema, typesBase, calculator, Settings);
			var importedNodeSet = new HashSet<DataTreeNode>();
			foreach(var xpathInfo in xpathInfoArray)
			{
				// With withSiblingsAndView, view XPaths are evaluated from each originally matched
				// node, iterating a snapshot of the list. Their results are appended to the same
				// list and later imported like matches.
				var nodes = RootNode.GetNodeList(xpathInfo.XPath);
				if(withSiblingsAndView)
					foreach(var node in new List<DataTreeNode>(nodes))
						foreach(var viewExtractXPath in node.CorrespondingSchemaTreeNode.ViewExtractXPathes)
							nodes.AddRange(node.GetNodeList(viewExtractXPath));

				foreach(var node in nodes)
				{
					// Walks upward from the node, pushing each node until it reaches one already
					// imported or passes the root. For /a/b/c with /a already imported, the stack
					// holds b above c and child stops at a.
					var dataStack = new Stack<DataTreeNode>();
					var child = node;
					for(;
						child != null;
						child = child.Parent)
					{
						if(importedNodeSet.Contains(child))
							break;
						dataStack.Push(child);
					}

					DataTreeNode currentNode;
					// A null child means nothing in the chain was imported yet. The popped source
					// root is not copied itself; it is replaced by a fresh root named after the
					// schema's root data node.
					if(child == null)
					{
						var rootNode = dataStack.Pop();
						currentNode = extractedTree.CreateRootNode();
						importedNodeSet.Add(rootNode);
					}
					else
						currentNode = extractedTree.RootNode.GetSingleNode(child.XPath);

					while(dataStack.Count != 0)
					{
						// Only the last pop is the matched node itself. Ancestors are imported
						// without subtrees, and the matched node takes its subtree only when
						// WithSubtree is set.
						var transfer = dataStack.Count == 1;
						var currentParent = currentNode;
						var nodeName = node.Name;
						// Same-named preceding siblings are collected nearest-first and popped, so
						// they enter the copy in document order before the matched node; following
						// ones are added after it. A sibling gets its subtree only if it is itself
						// in nodes.
						if(transfer && withSiblingsAndView)
						{
							var previousSiblings = new Stack<DataTreeNode>();
							for(
								var siblingNode = node.GetPreviousSibling();
								siblingNode != null && siblingNode.Name == nodeName;
								siblingNode = siblingNode.GetPreviousSibling())
								previousSiblings.Push(siblingNode);
							while(previousSiblings.Count != 0)
							{
								var siblingNode = previousSiblings.Pop();
								currentParent.ImportAsChildNode(siblingNode, xpathInfo.WithSubtree && nodes.Contains(siblingNode));
								importedNodeSet.Add(siblingNode);
							}
						}
						var importedNode = dataStack.Pop();
						currentNode = currentNode.ImportAsChildNode(importedNode, transfer && xpathInfo.WithSubtree);
						importedNodeSet.Add(importedNode);
						if(transfer && withSiblingsAndView)
							for(
								var siblingNode = node.GetNextSibling();
								siblingNode != null && siblingNode.Name == nodeName;
								siblingNode = siblingNode.GetNextSibling())
							{
								currentParent.ImportAsChildNode(siblingNode, xpathInfo.WithSubtree && nodes.Contains(siblingNode));
								importedNodeSet.Add(siblingNode);
							}
					}
				}
			}
			// Copies the source root's schema attribute onto the copy, overwriting the value
			// CreateRootOperation set from the shared schema.
			var schemaName = RootNode.GetAttribute("schema");
			if(schemaName != null)
				extractedTree.RootNode.PutAttribute("schema", schemaName);

			return extractedTree;
		}

		public void Load(string filename)
		{
			// A null factory from the load keeps the current schema, types base and calculator.
			SetSchemaFactory(dataXmlDocument.Load(filename, schemaStore));
		}

		public void LoadXml(string xml)
		{
			SetSchemaFactory(dataXmlDocument.LoadXml(xml, schemaStore));
		}

		public void Save(string fileName)
		{
			// Written in code page 1251, overwriting any existing file.
			using(var writer = new StreamWriter(fileName, false, Encoding.GetEncoding(1251)))
				dataXmlDocument.Save(writer);
		}

		public Transaction.StopKey StartTransaction()
		{
			// Only one transaction can be open per tree; the returned key must be passed back to
			// StopTransaction.
			if(transactionBuilder != null)
				throw new InvalidOperationException("Попытка начать новую транзакцию, когда старая еще не завершена");
			transactionBuilder = new Transaction.Builder();
			return transactionBuilder.StopKey;
		}

		public Transaction StopTransaction(Transaction.StopKey stopKey)
		{
			if(transactionBuilder == null)
				throw new InvalidOperationException("Попытка остановить транзакцию, когда она еще и начата не была");
			var transaction = transactionBuilder.Transaction;
			// The builder is cleared only when the key matches, so a wrong key leaves the
			// transaction open.
			if(transactionBuilder.StopKey != stopKey)
				throw new InvalidOperationException("Попытка остановить не ту транзакцию, которая была начата");
			transactionBuilder = null;
			return transaction;
		}

		public ErrorLog StartErrorLog()
		{
			if(errorLog != null)
				throw new InvalidOperationException("Попытка начать новый журнал ошибок, когда старый еще не завершен");
			errorLog = new ErrorLog();
			return errorLog;
		}

		public void StopErrorLog(ErrorLog errorLog)
		{
			// This checks the parameter, not the field. With no log open, a non-null argument
			// fails the reference comparison below.
			if(errorLog == null)
				throw new InvalidOperationException("Попытка остановить журнал ошибок, когда он еще и начат не был");
			if(this.errorLog != errorLog)
				throw new InvalidOperationException("Попытка остановить не тот журнал ошибок, который был начат");
			this.errorLog = null;
		}

		public void ApplyTransaction(XmlElement documentElement)
		{
			if(documentElement.Name != "operations")
				throw new ArgumentException("Переданный xml-узел не является описанием транзакции.");
			// Operation types are resolved in this assembly as this class's namespace prefix plus
			// the element name. For example, an element named CreateTreeNodeOperation becomes
			// TelnoVik.LIT.DOM.CreateTreeNodeOperation. Each type needs a constructor taking a
			// DataTree and an XmlElement.
			var operationsClassNameFullPrefix = GetType().FullName;
			var operationsClassNameShortPrefix = operationsClassNameFullPrefix.Substring(
				0,
				operationsClassNameFullPrefix.LastIndexOf('.') + 1);
			foreach(XmlElement xmlOperation in
				documentElement.SelectNodes("*"))
			{
				var operationType = GetType().Assembly.GetType(operationsClassNameShortPrefix + xmlOperation.Name);
				if(operationType == null)
					throw new InvalidOperationException("Попытка выполнить несуществующую операцию " + xmlOperation.Name + ".");
				var operation = (Operation)Activator.CreateInstance(
					operationType,
					this,
					xmlOperation);
				// Replayed operations call Do directly rather than through DoOperation, so they
				// are not added to an open transaction.
				operation.Do();
			}
		}

		public void AddError(string description, ErrorSource errorSource, ErrorLevel errorLevel)
		{
			// Errors are dropped when no log is open.
			if(errorLog != null)
			{
				errorLog.Add(new Error(description, errorSource, errorLevel));
			}
		}

		private SchemaStore GetSchemaStore()
		{
			try
			{
				// If building the store throws, null is returned, and deserialization goes on
				// without a store.
				return new SchemaStore(GetKewebPath() + @"\allforms\schema\allforms", true);
			}
			catch(Exception)
			{
				return null;
			}
		}

		private string GetKewebPath()
		{
			try
			{
				var prefix = "KEWeb";

				var path = Path.Combine(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).Parent.FullName, prefix);
				return path + @"\";
			}
			catch(Exception)
			{
				// On any failure the prefix is empty, which makes the schema path relative.
				return "";
			}
		}

		private void DoOperation(TreeOperation operation)
		{
			// The operation is recorded before it runs, so a Do that throws still leaves it in the
			// transaction.
			if(transactionBuilder != null)
				transactionBuilder.AddOperation(operation);
			operation.Do();
		}

		private void SetSchemaFactory(SchemaFactory schemaFactory)
		{
			if(schemaFactory == null) return;
			schema = schemaFactory.CreateSchemaTree();
			typesBase = schemaFactory.CreateTypesBase();
			calculator = schemaFactory.CreateCalculator();
		}

		/// <summary>
		/// Base for operations on the whole tree; as a nested class it can reach the tree's private
		/// document.
		/// </summary>
		internal abstract class TreeOperation : DOM.Operation
		{
			public TreeOperation(DataTree dataTree)
			{
				this.DataTree = dataTree;
			}

			protected DataXmlDocument DataXmlDocument {
				get {
					return DataTree.dataXmlDocument;
				}
			}

			protected DataTree DataTree { get; }

		}
	}
}
