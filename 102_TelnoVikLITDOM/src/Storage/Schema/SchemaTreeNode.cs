/*
 * Wraps a SchemaXmlElement as a schema tree node, reading its attributes on each property access
 * and reaching other nodes through XPath queries. CreateSchemaTreeNode caches the wrapper on the
 * element, so every query returning that element yields the same node instance. Attribute and
 * child element names depend on Schema.FormatVersion. The Old version uses name and unprefixed
 * node elements. The other versions use lexeme and node elements with stat, data or format
 * prefixes resolved by XmlNamespaces. Missing boolean and integer attributes read as false and 0.
 */
namespace TelnoVik.LIT.DOM.Storage.Schema
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.Xml;

    using DataTree;

    using Helpers;

    [DebuggerDisplay("{Value}", Name = "{NodeName}")]
    public class SchemaTreeNode : IComparable
    {
        /// <summary>
        /// Set once by CreateSchemaTreeNode; every property reads through it.
        /// </summary>
        private SchemaXmlElement schemaXmlElement;

        public string Name => schemaXmlElement.LocalName;

        public string Value => schemaXmlElement.GetAttribute("value");

        public bool Virtual => GetBoolValueOfAttribute("virtual");

        public bool CanBeEmpty => GetBoolValueOfAttribute("canBeEmpty");

        public string DefaultValue
        {
            get
            {
                // Returns null when the attribute is absent, so a defaultValue that is present but
                // empty can still be told apart as an empty string.
                if (!HasAttribute("defaultValue"))
                    return null;
                return GetAttribute("defaultValue");
            }
        }

        public int MaxLength => GetIntValueOfAttribute("maxLength");

        public int IntegralPartLength => GetIntValueOfAttribute("integralPartLength");

        public int FractionalPartLength => GetIntValueOfAttribute("fractionalPartLength");

        public string TypeOfNode => GetAttribute("type");

        public bool Multiple => GetBoolValueOfAttribute("multiple");

        public bool Optional => GetBoolValueOfAttribute("optional");

        /// <summary>
        /// Old schemas keep the node name in name, the other versions in lexeme.
        /// </summary>
        public string NodeName => GetAttribute(Schema.FormatVersion == Schema.Version.Old ? "name" : "lexeme");

        public DependenciesCollection Dependencies { get; private set; }

        public string xml => schemaXmlElement.OuterXml;

        public Schema Schema { get; private set; }

        public string[] ViewExtractXPathes => GetNodeList("view/extract").Select(extractNode => extractNode.GetAttribute("xpath")).ToArray();

        public string DataNodeName
        {
            get
            {
                switch (Schema.FormatVersion)
                {
                case Schema.Version.Statistics:
                    // A statistics node without lexeme gets a name built from its row and column
                    // numbers; rowNum 3 and colNum 4 give 'Показатель_3_4'.
                    return (!HasAttribute("lexeme")) ? ("Показатель_" + GetAttribute("rowNum") + "_" + GetAttribute("colNum")) : (GetAttribute("lexeme"));
                case Schema.Version.New_Data:
                    return GetAttribute("lexeme");
                case Schema.Version.New_Format:
                    return GetAttribute("lexeme");
                case Schema.Version.Old:
                    return GetAttribute("name");
                default:
                    return null;
                }
            }
        }

        /// <summary>
        /// Only an element parent counts, so the document above the root yields null. A parent that
        /// isn't a SchemaXmlElement also yields null.
        /// </summary>
        public SchemaTreeNode Parent => schemaXmlElement.ParentNode
            .Unless(n => n.NodeType != XmlNodeType.Element)
            .Return(n => CreateSchemaTreeNode(Schema, (XmlElement)n));

        /// <summary>
        /// A new formula object is built on each access, or null is returned when there is no split
        /// child.
        /// </summary>
        public SplitFormula SplitFormula => GetSingleNode("split").Return(splitNode => new SplitFormula(splitNode));

        public UnsplitFormula UnsplitFormula => GetSingleNode("unsplit").Return(unsplitNode => new UnsplitFormula(unsplitNode));

        public Category Category
        {
            get
            {
                var categoryString = GetAttribute("category");
                // Parsing ignores case. An empty or missing category gives Common, and a value
                // naming no Category member makes Enum.Parse throw ArgumentException.
                if (!string.IsNullOrEmpty(categoryString))
                    return(Category)Enum.Parse(typeof(Category), categoryString, true);
                return Category.Common;
            }
        }

        public string Description
        {
            get
            {
                if (Schema.FormatVersion != Schema.Version.Old)
                    return GetAttribute("name");
                // In Old schemas a non-empty description wins. Otherwise name is used, with the io
                // child's lexeme appended in parentheses, so name 'X' and lexeme 'Y' give 'X(Y)'.
                var description = GetAttribute("description");
                if (!string.IsNullOrEmpty(description))
                    return description;
                description = GetAttribute("name");
                var io = GetSingleNode("io");
                if (io != null)
                {
                    var io_code = io.GetAttribute("lexeme");
                    if (!string.IsNullOrEmpty(io_code))
                        description += "(" + io_code + ")";
                }
                return description;
            }
        }

        public Type ErrorSourceType
        {
            get
            {
                var currentNode = this;
                string result = "";
                string attribute = Schema.FormatVersion == Schema.Version.Old ? "error_source_type" : "errorSourceType";
                // Walks up from this node until some ancestor-or-self has a non-empty attribute,
                // so the nearest one wins. The name is looked up in the assembly that defines
                // TreeNodeErrorSource, and Assembly.GetType returns null when no such type exists.
                while (currentNode != null && result == "")
                {
                    result = currentNode.GetAttribute(attribute);
                    currentNode = currentNode.Parent;
                }
                Assembly asm = Assembly.GetAssembly(typeof(TreeNodeErrorSource));
                return asm.GetType(result);
            }
        }

        public IEnumerable<SchemaTreeNode> ChildDataNodes
        {
            get
            {
                // An unknown format version gives null rather than an empty sequence.
                switch (Schema.FormatVersion)
                {
                case Schema.Version.Statistics:
                    return GetNodeList("child::stat:node");
                case Schema.Version.New_Data:
                    return GetNodeList("child::data:node");
                case Schema.Version.New_Format:
                    return GetNodeList("child::format:node");
                case Schema.Version.Old:
                    return GetNodeList("child::node");
                default:
                    return null;
                }
            }
        }

        public int CompareTo(object obj)
        {
            // Orders nodes by the Index stored on their elements. obj must be a SchemaTreeNode, or
            // the cast throws.
            return schemaXmlElement.Index.CompareTo(((SchemaTreeNode)obj).schemaXmlElement.Index);
        }

        public static SchemaTreeNode CreateSchemaTreeNode(Schema schema, XmlElement xmlElement)
        {
            SchemaXmlElement schemaXmlElement = xmlElement as SchemaXmlElement;
            // Elements of other XmlElement types yield null. A node already attached to the
            // element is returned, so at most one node is created per element.
            if (schemaXmlElement == null)
                return null;
            if (schemaXmlElement.treeNode != null)
                return schemaXmlElement.treeNode;
            var result = new SchemaTreeNode
                {
                    Schema =  schema,
                    schemaXmlElement =  schemaXmlElement,
                    Dependencies = new DependenciesCollection(schemaXmlElement),
                };
            // Storing the wrapper back on the element is what makes later lookups return this same
            // instance.
            schemaXmlElement.treeNode =  result;
            return result;
        }

        public string GetAttribute(string name)
        {
            return schemaXmlElement.GetAttribute(name);
        }

        public bool HasAttribute(string name)
        {
            return schemaXmlElement.HasAttribute(name);
        }

        public SchemaTreeNode GetSingleNode(string xPath)
        {
            return (schemaXmlElement.SelectSingleNode(xPath, XmlNamespaces.NamespaceManager) as XmlElement)
                .Return(e => CreateSchemaTreeNode(Schema, e));
        }

        [Obsolete("Используйте метод GetNodeList()")]
        public ArrayList GetNodes(string xPath)
        {
            return new ArrayList(GetNodeList(xPath));
        }

        public List<SchemaTreeNode> GetNodeList(string xPath)
        {
            // Returns an empty list when SelectNodes gives null. The query must select only
            // elements, because Cast<XmlElement> throws on other node kinds.
            var nodeList = schemaXmlElement.SelectNodes(xPath, XmlNamespaces.NamespaceManager);
            if (nodeList == null)
                return new List<SchemaTreeNode>();
            return nodeList.Cast<XmlElement>().Select(xmlElement => CreateSchemaTreeNode(Schema, xmlElement)).ToList();
        }

        [Obsolete("Используйте метод GetNonVirtualChildNodeList()")]
        public ArrayList GetNonVirtualChildNodes()
        {
            return new ArrayList(GetNonVirtualChildNodeList());
        }

        public List<SchemaTreeNode> GetNonVirtualChildNodeList()
        {
            List<SchemaTreeNode> childNodes = new List<SchemaTreeNode>();
            // Flattens virtual nodes: for children A, V and D, where V is virtual with children B
            // and C, the list is A, B, C, D.
            foreach (SchemaTreeNode node in GetNodeList("node"))
                node.RecursiveGetNonVirtualChildNodes(childNodes);
            return childNodes;
        }

        public List<SchemaTreeNode> GetVirtualChildNodeList()
        {
            // Uses the unprefixed node step whatever the format version.
            return GetNodeList("child::node[@virtual='true']");
        }

        [Obsolete("Используйте метод GetVirtualChildNodeList()")]
        public ArrayList GetVirtualChildNodes()
        {
            return new ArrayList(GetVirtualChildNodeList());
        }

        public PresenceFormula GetPresenceFormula(PresenceState actual, bool checkRedundant)
        {
            // Returns null when there is no presence child; otherwise a new PresenceFormula is
            // built with the given state and flag.
            return GetSingleNode("presence").Return(n => new PresenceFormula(n, actual, checkRedundant));
        }

        public void SetCorrespondence(DataXmlElement dataXmlElement)
        {
            // Links the data element to this node's underlying element, not to the wrapper.
            dataXmlElement.CorrespondingSchemaXmlElement = schemaXmlElement;
        }

        public SchemaTreeNode FindChildNodeByDataName(string dataNodeName)
        {
            switch (Schema.FormatVersion)
            {
            case Schema.Version.Statistics:
                // Statistics names may be derived from rowNum and colNum, so they are compared
                // through DataNodeName instead of through an attribute XPath.
                return ChildDataNodes.FirstOrDefault(childNode => childNode.DataNodeName == dataNodeName);
            case Schema.Version.New_Data:
                // The name is inserted into the XPath string literal exactly as given.
                return GetSingleNode("data:node[@lexeme='" + dataNodeName + "']");
            case Schema.Version.New_Format:
                return GetSingleNode("format:node[@lexeme='" + dataNodeName + "']");
            case Schema.Version.Old:
                return GetSingleNode("node[@name='" + dataNodeName + "']");
            default:
                return null;
            }
        }

        private void RecursiveGetNonVirtualChildNodes(List<SchemaTreeNode> childNodes)
        {
            if (Virtual)
            {
                // здесь в качестве предиката указывается "node", т.к. нам нужны только дочерние узлы данных
                GetNodeList("node").ForEach(n => n.RecursiveGetNonVirtualChildNodes(childNodes));
            }
            else
                childNodes.Add(this);
        }

        private int GetIntValueOfAttribute(string name)
        {
            int result;
            // TryParse leaves 0 when the attribute is missing, empty or not a number.
            int.TryParse(GetAttribute(name), out result);
            return result;
        }

        private bool GetBoolValueOfAttribute(string name)
        {
            bool result;
            // Likewise gives false for a missing or unparsable value.
            bool.TryParse(GetAttribute(name), out result);
            return result;
        }
    }
}
