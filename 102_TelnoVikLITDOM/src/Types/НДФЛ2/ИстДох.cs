/*
 * Requires an income source node to have exactly one of the ЮЛ and ФЛ children, querying the
 * underlying XML element directly. Having both or neither returns a single Error. In the valid
 * case, the method passes a CheckResult built with no arguments. Base checks are not run.
 */
using System.Collections.Generic;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM.Types.НДФЛ2
{
    public class ИстДох : BaseType
    {
        public ИстДох(SchemaTreeNode schemaTreeNode) : base(schemaTreeNode)
        {
        }

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            // Only the first rule that fails is reported, since each branch returns.
            if(dataTreeNode.dataXmlElement.SelectSingleNode("child::ЮЛ") != null && dataTreeNode.dataXmlElement.SelectSingleNode("child::ФЛ") != null)
                return CheckResults(new CheckResult("\"Сведения об источнике выплаты дохода\"(ИстДох) не должен содержать \"Общие сведения об юридическом лице\"(ЮЛ) и \"Общие сведения о физическом лице\"(ФЛ) одновременно", ErrorLevel.Error));
            if(dataTreeNode.dataXmlElement.SelectSingleNode("child::ЮЛ") == null && dataTreeNode.dataXmlElement.SelectSingleNode("child::ФЛ") == null)
                return CheckResults(new CheckResult("\"Сведения об источнике выплаты дохода\"(ИстДох) должен содержать либо \"Общие сведения об юридическом лице\"(ЮЛ) либо \"Общие сведения о физическом лице\"(ФЛ)", ErrorLevel.Error));
            return CheckResults(new CheckResult());
        }
    }
}
