/*
 * Adds address rules to the structural check of a person node, based on Статус, Гражданство and
 * whether the АдрРФ and АдрИно children hold any value. The node is stored in a field so the
 * helpers can read it, and at most one address error is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoVik.LIT.DOM.Storage.Schema;
using TelnoVik.LIT.DOM.Types.System;

namespace TelnoVik.LIT.DOM.Types.НДФЛ2
{
    public class ФизЛицо : DefaultType
    {
        private DataTreeNode dataTreeNode;

        public ФизЛицо(SchemaTreeNode schemaTreeNode) : base(schemaTreeNode)
        {
        }

        public override List<CheckResult> Check(DataTreeNode dataTreeNode)
        {
            this.dataTreeNode = dataTreeNode;
            var result = base.Check(dataTreeNode);
            CheckAddresses(result);

            return result;
        }

        private void CheckAddresses(List<CheckResult> checkResults)
        {
            string status = GetValueIfExists(dataTreeNode, "Статус");
            bool RFIsFilled = IsNotEmpty(GetChildNode("АдрРФ"));
            bool otherCountryIsFilled = IsNotEmpty(GetChildNode("АдрИно"));
            string grazhdanstvo = GetValueIfExists(dataTreeNode, "Гражданство");


            // For example, Статус "1" with Гражданство "643" and no filled АдрРФ is an error even
            // if АдрИно is filled; the early return keeps the second rule from adding another
            // error.
            if (status == "1" && grazhdanstvo == "643" && !RFIsFilled)
            {
                checkResults.Add(new CheckResult("В случае, когда налогоплательщик является резидентом и Гражданство = Россия, должен быть заполнен Адрес в РФ", ErrorLevel.Error));
                return;
            }

            // In every other case one filled address is enough; e.g. Статус "2" with only АдрИно
            // filled passes.
            if (!otherCountryIsFilled && !RFIsFilled)
            {
                checkResults.Add(new CheckResult("Должен быть заполнен или Адрес в стране проживания, или Адрес в РФ", ErrorLevel.Error));
                return;
            }

        }

        /// <summary>
        /// A node counts as filled if it has a value itself or if any descendant does. For example,
        /// an address element whose children are all empty counts as empty, as does a missing
        /// (null) node.
        /// </summary>
        private static bool IsNotEmpty(DataTreeNode dataTreeNode)
        {
            // All() is true on an empty child list, so a leaf element with no text counts as
            // empty.
            return dataTreeNode != null && !(String.IsNullOrEmpty(dataTreeNode.Value) && dataTreeNode.GetNodeList("./*").All(node => !IsNotEmpty(node)));
        }
        
        private DataTreeNode GetChildNode(string nodeName)
        { 
            return dataTreeNode.GetSingleNode(nodeName);
        }


    }
}
