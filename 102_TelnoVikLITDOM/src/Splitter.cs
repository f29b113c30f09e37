/*
 * Fills the leaf values of a data tree by cutting up the Value of each node whose schema node has
 * an io element with a lexeme attribute. Split walks the tree depth first. A lexeme node opens a
 * SplittedData that is handed down to its descendants. Those descendants first get their missing
 * schema children created, and then each childless non-Semantics leaf takes the next part in
 * visiting order. Unsplitter.Unsplit does the reverse join.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    public static class Splitter
    {
        public static void Split(DataTreeNode dataTreeNode)
        {
            RecursiveSplit(dataTreeNode, null);
        }

        /// <summary>
        /// The splittedData parameter is a local copy of the reference, so a nested lexeme node
        /// replaces it only for its own subtree. Siblings visited after that subtree go back to the
        /// parts of the enclosing lexeme node.
        /// </summary>
        private static void RecursiveSplit(DataTreeNode dataTreeNode, SplittedData splittedData)
        {
            var correspondingSchemaTreeNode = dataTreeNode.CorrespondingSchemaTreeNode;
            if(HasLexeme(correspondingSchemaTreeNode))
                splittedData = new SplittedData(dataTreeNode);

            if(splittedData != null)
            {
                // Children are created before the recursion below so that each new leaf also
                // receives a part. A schema child is skipped when it is Semantics, is already
                // present by name, is Redundant for this node, or has its own lexeme.
                foreach(var n in correspondingSchemaTreeNode.GetNodeList("node")
                                                            .Where(n => n.Category != Category.Semantics &&
                                                                        dataTreeNode.GetSingleNode(n.GetAttribute("name")) == null &&
                                                                        dataTreeNode.GetPresenceState(n) != PresenceState.Redundant &&
                                                                        !HasLexeme(n)))
                    dataTreeNode.CreateChildNode(n);

                // Only a childless leaf takes a part. Lexeme nodes never do, since their Value is
                // the source string itself.
                if(correspondingSchemaTreeNode.Category != Category.Semantics && dataTreeNode.GetNodeList("*").Count == 0 &&
                   !HasLexeme(correspondingSchemaTreeNode))
                    splittedData.SetNextValue(dataTreeNode);
            }

            // This pre-order walk in document order fixes the order in which leaves take parts,
            // and that order must match the order of the parts in the source string.
            foreach(var child in dataTreeNode.GetNodeList("*"))
            {
                RecursiveSplit(child, splittedData);
            }
        }

        private static bool HasLexeme(SchemaTreeNode schemaTreeNode)
        {
            return schemaTreeNode.GetSingleNode("io[@lexeme]") != null;
        }

        private class SplittedData
        {
            /// <summary>
            /// Builds the parts once for each lexeme node. Without a SplitFormula, the node's Value
            /// is read as comma-separated fields.
            /// </summary>
            public SplittedData(DataTreeNode dataTreeNode)
            {
                var splitFormula = dataTreeNode.CorrespondingSchemaTreeNode.SplitFormula;
                if(splitFormula == null)
                {
                    // \G makes each match start where the previous one ended, so matching stops at
                    // the first field that fits neither form. A field is either quoted, in which
                    // case it is taken without its quotes and may hold commas, or an unquoted run
                    // with no quote or comma. For a,"b,c" the first two parts are a and b,c.
                    splittedData = Regex.Matches(dataTreeNode.Value, @"\G((\""(?<data>[^\""]*)\"")|(?<data>[^\"",]*))(?:,|$)")
                                        .Cast<Match>()
                                        .Select(m => m.Groups["data"].Value)
                                        .ToArray();
                }
                else
                {
                    // A null result from the formula counts as no parts. One pair of enclosing
                    // quotes is stripped from each part, while a part that is a single quote
                    // character is left as it is.
                    splittedData = splitFormula.CalculateValues(dataTreeNode) ?? new string[0];
                    for(var i = 0; i < splittedData.Length; i++)
                    {
                        var data = splittedData[i];
                        if(data.Length > 1 && data[0] == '"' && data[data.Length - 1] == '"')
                            splittedData[i] = data.Substring(1, data.Length - 2);
                    }
                }
                currentIndex = 0;
            }

            /// <summary>
            /// Parts left over after the last leaf are never reported. Too few parts leave the leaf
            /// empty and add an Error. The index moves on in both cases.
            /// </summary>
            public void SetNextValue(DataTreeNode dataTreeNode)
            {
                if(currentIndex < splittedData.Length)
                {
                    dataTreeNode.Value = splittedData[currentIndex];
                }
                else
                {
                    dataTreeNode.Value = "";
                    dataTreeNode.AddError("Не удалось получить значение показателя: строка со значениями содержит недостаточное число частей", ErrorLevel.Error);
                }
                currentIndex++;
            }

            private readonly string[] splittedData;
            private int currentIndex;
        }
    }
}
