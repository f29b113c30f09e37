/*
 * Checks a composite node's structure against its schema declaration. For each declared child it
 * counts matching child elements and adds an error when the count breaks that child's Optional and
 * Multiple flags. Errors for all children are collected in one list, and an empty list means the
 * node passed.
 */
using System;
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class DefaultType : BaseType
    {
        public DefaultType(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
        }


        public DefaultType(FastChecker.TypeDescription typeDescription)
            : base(typeDescription)
        {
        }

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            var results = new List<CheckResult>();
            foreach (var childDeclarationNode in schemaTreeNode.ChildDataNodes)
            {
                string parentNodeName = dataTreeNode.Name;
                string childNodeName = childDeclarationNode.NodeName;
                int nodeCount;
                try
                {
                    // A NullReferenceException here, such as from a node without an XML element,
                    // returns the errors gathered so far and skips the remaining children.
                    nodeCount = dataTreeNode.dataXmlElement.SelectNodes("child::" + childNodeName).Count;
                }
                catch (NullReferenceException)
                {
                    return results;
                }

                // Required single means exactly one; required multiple means at least one;
                // optional single means at most one; optional multiple accepts any count. For
                // example, a required single child found twice gives the "more than once" error.
                if (!childDeclarationNode.Optional && !childDeclarationNode.Multiple)
                {
                    if (nodeCount < 1)
                        results.Add(new CheckResult("Узел " + childNodeName + " отсутствует в узле " + parentNodeName, ErrorLevel.Error));
                    if (nodeCount > 1)
                        results.Add(new CheckResult("Узел " + childNodeName + " встречается в узле " + parentNodeName + " более одного раза", ErrorLevel.Error));
                }
                else if (!childDeclarationNode.Optional && childDeclarationNode.Multiple)
                {
                    if (nodeCount < 1)
                        results.Add(new CheckResult("Узел " + childNodeName + " отсутствует в узле " + parentNodeName, ErrorLevel.Error));
                }
                else if (childDeclarationNode.Optional && !childDeclarationNode.Multiple && nodeCount > 1)
                    results.Add(new CheckResult("Узел " + childNodeName + " встречается в узле " + parentNodeName + " более одного раза", ErrorLevel.Error));
            }
            return results;
        }

        public override List<CheckResult> Check(string value)
        {
            // Unlike BaseType, a value check here returns an empty list, not a list with one
            // default result.
            return new List<CheckResult>();;
        }
    }
}
