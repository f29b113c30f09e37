/*
 * Leaf of a filter expression tree, holding one comparison operand's raw text exactly as parsed.
 */
using System.Diagnostics;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar
{
    [DebuggerDisplay("Name='{Name}'")]
    internal class TerminalExpressionResult : IExpressionResult
    {
        public TerminalExpressionResult(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
