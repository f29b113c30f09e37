/*
 * Rebuilds the Value of each node whose schema node has an io lexeme by joining its leaves'
 * values, the reverse of Splitter. A lexeme node opens a list that its descendants fill in
 * visiting order. Each value is wrapped in the quote of its schema type. The list is then joined
 * with commas or with the node's UnsplitFormula.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelnoVik.LIT.DOM
{
    public static class Unsplitter
    {
        public static void Unsplit(DataTreeNode dataTreeNode)
        {
            RecursiveUnsplit(dataTreeNode, null);
        }

        private static void RecursiveUnsplit(DataTreeNode dataTreeNode, List<string> splittedData)
        {
            var correspondingSchemaTreeNode = dataTreeNode.CorrespondingSchemaTreeNode;
            var hasChildNodes = correspondingSchemaTreeNode.GetNodeList("node").Count != 0;
            var hasLexeme = correspondingSchemaTreeNode.GetSingleNode("io[@lexeme]") != null;
            // A leaf here means a node with no schema children. For example, values a and b with
            // quote " become "a","b".
            if(splittedData != null && !hasChildNodes)
            {
                var quote = dataTreeNode.DataTree.TypesBase.GetType(dataTreeNode.CorrespondingSchemaTreeNode.GetAttribute("type")).Quote;
                splittedData.Add(string.Format("{0}{1}{0}", quote, dataTreeNode.Value));
                return;
            }
            if(hasLexeme)
                splittedData = new List<string>();
            dataTreeNode.GetNodeList("*")
                        .ForEach(child => RecursiveUnsplit(child, splittedData));
            // A nested lexeme node writes only its own Value and adds nothing to the enclosing
            // list.
            if(hasLexeme && hasChildNodes)
            {
                var unsplitFormula = correspondingSchemaTreeNode.UnsplitFormula;
                var stringsToUnsplit = splittedData.ToArray();
                dataTreeNode.Value = unsplitFormula == null ? string.Join(",", stringsToUnsplit) : unsplitFormula.CalculateValue(dataTreeNode, stringsToUnsplit);
            }
        }
    }
}
