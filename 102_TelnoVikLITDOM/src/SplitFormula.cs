/*
 * Evaluates the schema formula as a string array; a failed evaluation gives null and any other
 * result type throws InvalidCastException.
 */
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    public class SplitFormula : Formula
    {
        public SplitFormula(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
        }

        public string[] CalculateValues(DataTreeNode dataTreeNode)
        {
            return (string[])Calculate(dataTreeNode);
        }
    }
}
