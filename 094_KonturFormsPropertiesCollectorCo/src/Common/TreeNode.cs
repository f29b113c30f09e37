/*
 * Reads XML documents one element at a time through a tree of compiled nodes, using one context
 * whose raised properties form the result. For each start tag, Read asks the current node for the
 * child with that local name. A stack brings back the enclosing node at each end tag. After every
 * reader has been consumed, the root's End runs once, so the document-level rules see values from
 * all the documents.
 */
using System.Collections.Generic;
using System.Xml;

namespace Kontur.Forms.PropertiesCollector.Common
{
    /// <summary>
    /// A compiled property set ready to read documents.
    /// </summary>
    public interface ITreeNode
    {
        /// <summary>
        /// Reads the documents in turn and returns the properties the rules raise.
        /// </summary>
        IEnumerable<IProperty> CollectPropertiesFrom(List<XmlReader> readers);
    }

    /// <summary>
    /// Walks documents with an XmlReader, driving the node of each element that a rule reads.
    /// </summary>
    public class TreeNode<TContext> : ITreeNode where TContext : ContextBase
    {
        /// <summary>
        /// There is one context for all readers, so values and properties from earlier documents
        /// are still there while later ones are read.
        /// </summary>
        private readonly TContext context;
        private readonly StatelessTreeNode<TContext> root;

        public TreeNode(TContext context, StatelessTreeNode<TContext> root)
        {
            this.context = context;
            this.root = root;
        }

        public IEnumerable<IProperty> CollectPropertiesFrom(List<XmlReader> readers)
        {
            foreach (var reader in readers)
                Read(reader);

            // The root runs the document-level rules once every document is read.
            root.End(context);
            // This is the context's own list, not a copy.
            return context.Properties;
        }

        private void Read(XmlReader reader)
        {
            // The stack holds the node that was current before each open non-empty element, and
            // the EndElement case restores it.
            var opened = new Stack<StatelessTreeNode<TContext>>();
            var current = root;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Inside an element that no rule reads, the node is null. Through the
                        // null-conditional calls, the whole subtree is then skipped, while the
                        // stack still tracks the depth.
                        var node = current?.Child(context, reader.LocalName);
                        // This is read before ReadAttributes moves the reader across the
                        // attributes.
                        var isEmpty = reader.IsEmptyElement;
                        if (node != null)
                            node.Start(context, ReadAttributes(reader));
                        // A self-closing element such as <A/> produces no EndElement from
                        // XmlReader, so its node ends here and nothing is pushed.
                        if (isEmpty)
                        {
                            node?.End(context);
                        }
                        else
                        {
                            // The push happens even when the node is null, so the pop at the
                            // matching end tag keeps the stack in step with the depth.
                            opened.Push(current);
                            current = node;
                        }
                        break;
                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                        // Each text or CDATA node goes to the innermost open element's node. Text
                        // split into several nodes calls SetInnerText once per part.
                        current?.SetInnerText(context, reader.Value);
                        break;
                    case XmlNodeType.EndElement:
                        current?.End(context);
                        current = opened.Pop();
                        break;
                }
            }
        }

        private static List<IAttribute> ReadAttributes(XmlReader reader)
        {
            var attributes = new List<IAttribute>();
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // Namespace declarations, both xmlns and xmlns:p, are left out. Other
                    // attributes are named by their local name, without the prefix.
                    if (reader.Prefix != "xmlns" && reader.LocalName != "xmlns")
                        attributes.Add(new Attribute(reader.LocalName, reader.Value));
                } while (reader.MoveToNextAttribute());

                // This puts the reader back on the element, so the next Read continues after it.
                reader.MoveToElement();
            }

            return attributes;
        }
    }
}
