/*
 * Checks a choice node: the element must have children and at most one child element, otherwise a
 * single error is returned.
 */
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class ChoiceType : BaseType
    {
        public ChoiceType(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
        }

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            // HasChildNodes also counts text nodes, so an element holding only text passes here
            // and then has zero child elements below.
            if (!dataTreeNode.dataXmlElement.HasChildNodes)
                return CheckResults(new CheckResult("Узел данных " + dataTreeNode.Name + " не может быть пустым", ErrorLevel.Error));

            if (dataTreeNode.dataXmlElement.SelectNodes("child::*").Count > 1)
                return CheckResults(new CheckResult("Узел данных " + dataTreeNode.Name + " должен содержать не более одного дочернего узла", ErrorLevel.Error));

            return CheckResults(new CheckResult());
        }
    }
}
