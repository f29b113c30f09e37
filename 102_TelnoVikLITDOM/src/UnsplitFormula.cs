/*
 * Evaluates the schema formula to a composite format string and fills it with the split values:
 * "{0}-{1}" with "12" and "34" gives "12-34".
 */
using System.Linq;
using TelnoVik.LIT.DOM.Storage.Schema;

namespace TelnoVik.LIT.DOM
{
    public class UnsplitFormula : Formula
    {
        public UnsplitFormula(SchemaTreeNode schemaTreeNode)
            : base(schemaTreeNode)
        {
        }

        public string CalculateValue(DataTreeNode dataTreeNode, string[] splittedValues)
        {
            // A null formula result makes string.Format throw ArgumentNullException.
            return string.Format((string)Calculate(dataTreeNode), splittedValues.Cast<object>().ToArray());
        }
    }
}
