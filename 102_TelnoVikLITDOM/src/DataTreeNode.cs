/*
 * Wraps one schema-bound XML element of a data tree and provides navigation and editing over it.
 * CreateTreeNode caches each wrapper on its element, so every element has one DataTreeNode and
 * nodes can be compared by reference. Reads go straight to the XML. Edits through Value,
 * PutAttribute, CreateChildNode and Remove become Operation objects that DoOperation hands to the
 * tree's transaction builder and then applies. The Attach methods change the XML directly. Two
 * path forms exist: XPath, a root-relative list of positioned steps that operations use to find a
 * node again, and Description, a readable chain built from schema descriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using JetBrains.Annotations;
using TelnoVik.LIT.DOM.Helpers;
using TelnoVik.LIT.DOM.Storage;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    /// <summary>
    /// Класс, описывающий узел дерева
    /// </summary>
    [DebuggerDisplay("{Value}", Name = "{Name}")]
    public class DataTreeNode : IErrorSourceBuilder
    {
        /// <summary>
        /// Assigned in CreateTreeNode, which also stores this wrapper on the element; operations
        /// reach the element through this field.
        /// </summary>
        public DataXmlElement dataXmlElement;

        public string Name => dataXmlElement.LocalName;

        public string Value
        {
            // A missing "value" attribute reads as an empty string, as XmlElement.GetAttribute
            // returns.
            get => dataXmlElement.GetAttribute("value"); 
            // Setting goes through PutAttributeOperation and DoOperation, so the change is handed
            // to the transaction builder before the attribute is written.
            set => DoOperation(new PutAttributeOperation(value, this));
        }


        public DataTree DataTree { get; private set; }
        public string xml => dataXmlElement.OuterXml;
        public SchemaTreeNode CorrespondingSchemaTreeNode => dataXmlElement.CorrespondingSchemaTreeNode;

        public object TypedValue
        {
            // The schema node's "type" attribute names the TypesBase entry that converts the
            // stored text to an object.
            get => DataTree.TypesBase.GetType(CorrespondingSchemaTreeNode.GetAttribute("type")).String2Object(Value);
            set
            {
                var type = DataTree.TypesBase.GetType(CorrespondingSchemaTreeNode.GetAttribute("type"));
                var stringRepresentation = type.Object2String(value);
                // Object2String followed by Normalize stores the type's canonical text; assigning
                // through Value keeps the change recorded.
                Value = type.Normalize(stringRepresentation);
            }
        }

        public int IntValue
        {
            get
            {
                // The TryParse result is ignored, so an empty or non-numeric value such as "12a"
                // reads as 0.
                int.TryParse(Value, out var result);
                return result;
            }
        }

        public decimal DecimalValue
        {
            get
            {
                // Invariant culture with NumberStyles.Number, so "12.5" reads as 12.5 whatever the
                // machine locale; unparsable text reads as 0.
                decimal.TryParse(Value, NumberStyles.Number, CultureInfo.InvariantCulture, out var result);
                return result;
            }
        }

        public DataTreeNode Parent
        {
            get
            {
                var parent = dataXmlElement.ParentNode;
                // The root element's ParentNode is the XmlDocument rather than an element, so the
                // root gets null, as does a detached element; going through CreateTreeNode returns
                // the cached parent wrapper.
                return (parent != null && parent.NodeType == XmlNodeType.Element) ? CreateTreeNode(DataTree, (XmlElement)parent) : null;
            }
        }

        /// <summary>
        /// Полный путь для типа /type[id]/spravka[id]
        /// </summary>
        public string Description
        {
            get
            {
                var description = new StringBuilder(GetDescription());
                var dataTreeNode = this;
                // Walks up to the root, prepending each ancestor's description and a slash; a node
                // described as "B[2]" under a root described as "A" gives "A/B[2]".
                do
                {
                    dataTreeNode = dataTreeNode.Parent;
                    dataTreeNode.Do(n => description.Insert(0, n.GetDescription() + "/"));
                } while (dataTreeNode != null);
                return description.ToString();
            }
        }

        public string XPath
        {
            get
            {
                // The root gives ".", and the loop below stops before the root, so paths are
                // relative to the root element. With tree node numbers 2 for A and 1 for its child
                // B, node B gives "A[2]/B[1]". TreeNodeOperation resolves these strings from
                // DataTree.RootNode.
                if (Parent == null)
                    return ".";
                var xpathBuilder = new StringBuilder();
                xpathBuilder.AppendFormat("{0}[{1}]", Name, GetTreeNodeNumber());
                for (var node = Parent; node.Parent != null; node = node.Parent)
                    xpathBuilder.Insert(0, string.Format("{0}[{1}]/", node.Name, node.GetTreeNodeNumber()));
                return xpathBuilder.ToString();
            }
        }

        public ErrorSource BuildErrorSource()
        {
            // The schema node's ErrorSourceType is built by reflection with this node as the
            // single argument, so that type needs a public constructor taking it.
            return (ErrorSource)Activator.CreateInstance(CorrespondingSchemaTreeNode.ErrorSourceType, this);
        }

        public static DataTreeNode CreateTreeNode(DataTree tree, XmlElement xmlElement)
        {
            // Any element that is not a DataXmlElement, null included, gives null.
            if (!(xmlElement is DataXmlElement e))
                return null;
            // Returning the cached wrapper keeps one DataTreeNode per element, which the reference
            // comparisons in FindIntersection and GetCorrespondingSingleNode depend on.
            if (e.treeNode != null) return e.treeNode;
            var result = new DataTreeNode {dataXmlElement = e, DataTree = tree};
            e.treeNode = result;
            return result;
        }

        /// <summary>
        /// Заполняем узел значением по умолчанию
        /// </summary>
        public void SetDefaultValue()
        {
            // The default comes from a newly built TypesCollection entry for the schema node and
            // is written through Value, so it is recorded like any edit.
            Value = new Types.System.TypesCollection().GetItem(CorrespondingSchemaTreeNode).DefaultValue;
        }

        [NotNull]
        public string[] RecalculateDescendants()
        {
            return Ndfl2Calculator.RecalculateDescendants(this);
        }

        public DataTreeNode FindChildNode(string nodeName)
        {
            // The name is inserted into the XPath as is, and only the first matching child is
            // returned.
            return GetSingleNode("child::" + nodeName);
        }

        public string GetAttribute(string sName)
        {
            return dataXmlElement.GetAttribute(sName);
        }

        public void PutAttribute(string name, string value)
        {
            DoOperation(new PutAttributeOperation(value, name, this));
        }

        public DataTreeNode GetSingleNode(string xPath)
        {
            // Null when nothing matches; unlike SelectNodeList, no namespace manager is passed
            // here.
            return Maybe.Return(dataXmlElement.SelectSingleNode(xPath), e => CreateTreeNode(DataTree, (XmlElement)e));
        }

        [Obsolete("Используйте SelectNodeList()")]
        public ArrayList SelectNodes(string xPath)
        {
            return new ArrayList(SelectNodeList(xPath));
        }

        public List<DataTreeNode> SelectNodeList(string xPath)
        {
            // Resolved with XmlNamespaces.NamespaceManager, so prefixed names work; the cast
            // expects element hits, and a path selecting attributes or text throws
            // InvalidCastException.
            return dataXmlElement.SelectNodes(xPath, XmlNamespaces.NamespaceManager).Cast<XmlElement>().Where(e => e != null).Select(e => CreateTreeNode(DataTree, e)).ToList();
        }

        public DataTreeNode GetCorrespondingSingleNode(string xPath)
        {
            var node = GetSingleNode(xPath);
            if (node == null)
                return null;

            // Finds the node the path points at, then rebuilds a route to it from the nearest
            // common ancestor, using at each depth this node's own tree node number at that depth.
            // This node at A/B[3]/C[2] and a path landing on A/D[1]/E[1] give crossroad A and the
            // result A/D[3]/E[2].
            var crossRoad = FindIntersection(this, node);
            var stepIndexes = new Stack<int>(5);
            for (var n = this; !ReferenceEquals(n, crossRoad); n = n.Parent)
                stepIndexes.Push(n.GetTreeNodeNumber());

            var steps = new Stack<string>(5);
            for (var n = node; !ReferenceEquals(n, crossRoad); n = n.Parent)
                steps.Push(n.Name);

            var result = crossRoad;
            while (steps.Count > 0 && result != null)
            {
                // Levels deeper than this node's depth below the crossroad use position 1; a step
                // that finds nothing makes result null and ends the loop.
                var index = 1;
                if (stepIndexes.Count > 0)
                    index = stepIndexes.Pop();
                var step = $"{steps.Pop()}[{index}]";
                result = result.GetSingleNode(step);
            }
            return result;
        }

        public List<DataTreeNode> GetNodeList(string xPath)
        {
            // Unlike SelectNodeList, no namespace manager is used and null wrappers are not
            // filtered out; Step walks the tree through this method.
            return dataXmlElement.SelectNodes(xPath).Cast<XmlElement>().Select(e => CreateTreeNode(DataTree, e)).ToList();
        }

        /// <summary>
        /// Добавляет элемент схемы
        /// </summary>
        /// <param name="name">Имя элемента схемы, который необходимо добавить</param>
        /// <returns>Добавленный элемент</returns>
        public DataTreeNode CreateChildNode(string name)
        {
            var op = new CreateTreeNodeOperation(this, name);
            // ChildTreeNode is read only after DoOperation has recorded and applied the operation.
            DoOperation(op);
            return op.ChildTreeNode;
        }

        public DataTreeNode CreateChildNode(SchemaTreeNode schemaTreeNode)
        {
            var op = new CreateTreeNodeOperation(this, schemaTreeNode);
            DoOperation(op);
            return op.ChildTreeNode;
        }

        /// <summary>
        /// Создает элемент дерева с указанным именем и рекурсивно заполняет его значениями по умолчанию
        /// </summary>
        /// <param name="schemaNodeName">Имя элемента схемы</param>
        /// <returns>Созданный элемент</returns>
        public DataTreeNode CreateSubtree(string schemaNodeName)
        {
            return RecursiveCreateSubtree(CorrespondingSchemaTreeNode.FindChildNodeByDataName(schemaNodeName));
        }

        public void Remove()
        {
            DoOperation(new RemoveTreeNodeOperation(this));
        }

        public void Split()
        {
            Splitter.Split(this);
        }

        public void Save(Saver saver, string filename)
        {
            saver.Save(this, filename);
        }

        public void AddError(string description, ErrorLevel errorLevel)
        {
            DataTree.AddError(description, BuildErrorSource(), errorLevel);
        }

        public DataTreeNode GetNextSibling()
        {
            return CreateTreeNode(DataTree, (XmlElement)dataXmlElement.NextSibling);
        }

        public DataTreeNode GetPreviousSibling()
        {
            return CreateTreeNode(DataTree, (XmlElement)dataXmlElement.PreviousSibling);
        }

        public void AttachChildNode(DataTreeNode childNode, DataTreeNode beforeChildNode)
        {
            // Changes the XML directly without DoOperation, so nothing is recorded; a null
            // beforeChildNode makes InsertBefore append at the end.
            dataXmlElement.InsertBefore(childNode.dataXmlElement, beforeChildNode?.dataXmlElement);
        }

        public void AttachChildNode(DataTreeNode childNode)
        {
            dataXmlElement.AppendChild(childNode.dataXmlElement);
        }

        public void AttachAsRootNode()
        {
            // XmlDocument accepts a single document element, so this works only while the document
            // has no root.
            dataXmlElement.OwnerDocument.AppendChild(dataXmlElement);
        }

        /// <summary>
        /// Вычисляет состояние узла для указанного childSchemaTreeNode
        /// </summary>
        /// <param name="childSchemaTreeNode">Узел схемы</param>
        /// <returns>Состояние узла для данных</returns>
        public PresenceState GetPresenceState(SchemaTreeNode childSchemaTreeNode)
        {
            var presenceFormula = childSchemaTreeNode.GetPresenceFormula(PresenceState.Possible, false);
            if (presenceFormula == null)
                return childSchemaTreeNode.Category != default ? PresenceState.Imperative : PresenceState.Possible;

            // A failed evaluation yields Possible, as does a result that is not a PresenceState.
            // Formula.Calculate logs the failure as an error and returns null.
            var formulaResult = presenceFormula.Calculate(this) as PresenceState?;
            return formulaResult ?? PresenceState.Possible;
        }

        public DataTreeNode ImportAsChildNode(DataTreeNode childNode, bool deep)
        {
            return CreateTreeNode(DataTree, dataXmlElement.ImportChild(childNode.dataXmlElement, deep));
        }

        public int GetTreeNodeNumber()
        {
            // Serves as the positional predicate in XPath, GetDescription and
            // GetCorrespondingSingleNode.
            return dataXmlElement.TreeNodeNumber;
        }

        string GetDescription()
        {
            // Without a schema node the element name is used.
            if (CorrespondingSchemaTreeNode == null)
                return Name;
            var node = CorrespondingSchemaTreeNode;
            var result = new StringBuilder(node.Description);
            var path = node.GetAttribute("description-path");
            // When description-path resolves, the schema description gets the target's
            // "[name:value]", for example "Doc[id:7]", and the position suffix is skipped.
            // Otherwise a node marked multiple="true" gets "[n]" with its tree node number.
            if (path != "")
            {
                DataTreeNode description;
                if ((description = GetSingleNode(path)) != null)
                {
                    result.AppendFormat("[{0}:{1}]", description.Name, description.Value);
                    return result.ToString();
                }
            }
            if (node.GetAttribute("multiple") == "true")
                result.AppendFormat("[{0}]", GetTreeNodeNumber());

            return result.ToString();
        }

        static DataTreeNode FindIntersection(DataTreeNode dataTreeNode1, DataTreeNode dataTreeNode2)
        {
            var ancestor = new HashSet<DataTreeNode>();
            // Every ancestor of the first node, itself included, goes into the set. Walking up
            // from the second node, the first member met is the nearest common ancestor, or null
            // if there is none. Membership is by reference, relying on the one-wrapper-per-element
            // cache.
            for (var node = dataTreeNode1; node != null; node = node.Parent)
                ancestor.Add(node);
            for (var node = dataTreeNode2; node != null; node = node.Parent)
            {
                if (ancestor.Contains(node))
                    return node;
            }
            return null;
        }

        DataTreeNode RecursiveCreateSubtree(SchemaTreeNode childSchemaNode)
        {
            var result = CreateChildNode(childSchemaNode);
            // Only schema children that are neither Multiple nor Virtual are created here.
            var childNodes = childSchemaNode.ChildDataNodes.Where(n => !n.Multiple && !n.Virtual);
            foreach (var child in childNodes)
                result.RecursiveCreateSubtree(child);
            // Defaults are set after the children exist, so each child's default is written before
            // its parent's.
            result.SetDefaultValue();
            return result;
        }

        void DoOperation(Operation operation)
        {
            // The operation goes to the transaction builder before it is applied.
            DataTree.TransactionBuilder.Do(builder => builder.AddOperation(operation));
            operation.Do();
        }
    }
}
