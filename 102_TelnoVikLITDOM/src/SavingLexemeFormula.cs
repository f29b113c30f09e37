/*
 * Evaluates the schema formula as a string; a failed evaluation gives null and a non-string result
 * throws InvalidCastException.
 */
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    public class SavingLexemeFormula : Formula
    {
        public SavingLexemeFormula(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
        }

        public string CalculateLexeme(DataTreeNode dataTreeNode)
        {
            return (string)Calculate(dataTreeNode);
        }
    }
}
