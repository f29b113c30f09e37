/*
 * Assigns each input lexeme in the schema's storage tree a position number for the given category.
 * The constructor mirrors the schema as a scratch XML tree holding only the branches that lead to
 * loadable lexemes. It then numbers the lexeme-bearing elements in document order. The indexer
 * returns that position or -1, and Count, the number of lexemes, is what AllformsRequisitesScanner
 * uses to size its slots.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    public class NodesOrder
    {
        private readonly Dictionary<string, int> order = new Dictionary<string, int>();
        private readonly Category category;
        private readonly Dictionary<string, XmlElement> lexemes = new Dictionary<string, XmlElement>();
        private readonly XmlDocument xmlDocument = new XmlDocument();
        private int index;
        /// <summary>
        /// Names of schema nodes entered since the build position was last set; elements for them
        /// are created only when a lexeme is met below.
        /// </summary>
        private List<string> foundedPath;
        private XmlElement currentBuildPosition;

        public NodesOrder(Schema schema, Category category)
        {
            this.category = category;
            var filesSchemeNode = schema.RootNode.GetSingleNode("storage/node");
            var rootElement = xmlDocument.CreateElement(filesSchemeNode.GetAttribute("name"));
            xmlDocument.AppendChild(rootElement);
            SetCurrentBuildPosition(rootElement);
            RecursiveBuildTree(filesSchemeNode);
            RecursiveBuildOrder(rootElement);
            // The scratch document is only needed while building.
            xmlDocument = null;
        }

        public int Count { get { return order.Count; } }

        public int this[string name]
        {
            get
            {
                if(!order.ContainsKey(name))
                    return -1;
                return order[name];
            }
        }

        /// <summary>
        /// Returns the live map itself, not a copy.
        /// </summary>
        public IDictionary Dictionary
        {
            get { return order; }
        }

        private void RecursiveBuildTree(SchemaTreeNode treeNode)
        {
            // Only io children of this category or Common that have a non-empty lexeme count.
            var nodesForLoad = treeNode
                .GetNodeList("io")
                .Where(NeedLoad)
                .Select(n => n.GetAttribute("lexeme"))
                .Where(lexeme => !string.IsNullOrEmpty(lexeme));
            foreach(var nodeForLoad in nodesForLoad)
            {
                XmlElement lexemeElement;
                // A lexeme already placed moves the build position back to its element instead of
                // creating another.
                if(lexemes.TryGetValue(nodeForLoad, out lexemeElement))
                {
                    SetCurrentBuildPosition(lexemeElement);
                    continue;
                }
                //create ordering
                foreach(var newElement in foundedPath.Select(name => xmlDocument.CreateElement(name)))
                {
                    // One element per pending name is created, each nested in the previous one, so
                    // the lexeme lands on the deepest.
                    currentBuildPosition.AppendChild(newElement);
                    currentBuildPosition = newElement;
                }
                // With no pending names, the attribute goes on the current element itself.
                currentBuildPosition.SetAttribute("lexeme", nodeForLoad);
                lexemes.Add(nodeForLoad, currentBuildPosition);
                SetCurrentBuildPosition(currentBuildPosition);
            }
            foreach(var subnode in treeNode.GetNodeList("node"))
            {
                foundedPath.Add(subnode.GetAttribute("name"));                
                // The name is pushed even for Показатели, but that subtree is not searched.
                if("Показатели" != subnode.GetAttribute("name"))
                    RecursiveBuildTree(subnode);
            }
            // Leaving a node pops its own name. If a lexeme below reset the pending path to empty,
            // the build position steps up to its parent instead.
            if (foundedPath.Count > 0)
                foundedPath.RemoveAt(foundedPath.Count - 1);
            else
                currentBuildPosition = (currentBuildPosition.ParentNode as XmlElement);
        }
        
        private void RecursiveBuildOrder(XmlElement xmlElement)
        {
            // Pre-order walk: a parent's lexeme is numbered before those below it, and siblings in
            // creation order.
            var lexeme = xmlElement.GetAttribute("lexeme");
            if(lexeme != "")
                order.Add(lexeme, index++);
            foreach(XmlElement node in xmlElement.ChildNodes)
                RecursiveBuildOrder(node);
        }

        private bool NeedLoad(SchemaTreeNode schemaTreeNode)
        {
            var io = schemaTreeNode.Category;
            return io == category || io == Category.Common;
        }

        private void SetCurrentBuildPosition(XmlElement startingPoint)
        {
            foundedPath = new List<string>();
            currentBuildPosition = startingPoint;
        }
    }
}
