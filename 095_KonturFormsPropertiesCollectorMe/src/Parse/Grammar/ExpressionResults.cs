/*
 * Holds results of grammar parsing as plain values: a list of element names, an expression node
 * pairing an operation type with its operand results, and a filter that keeps a parsed expression
 * beside its source text. Because operands are themselves IExpressionResult values,
 * ExpressionResult nodes nest into a tree.
 */
using System.Collections.Generic;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Parse.Grammar
{
    internal class CollationResult
    {
        public CollationResult(List<string> elNameResults)
        {
            ElNameResults = elNameResults;
        }

        /// <summary>
        /// Unlike the other properties, this one has a setter, so the list can be swapped after
        /// construction.
        /// </summary>
        public List<string> ElNameResults { get; set; }
    }

    internal class ExpressionResult : IExpressionResult
    {
        public ExpressionResult(OperationType operationType, List<IExpressionResult> operands)
        {
            OperationType = operationType;
            Operands = operands;
        }

        public OperationType OperationType { get; }

        /// <summary>
        /// The caller's list is stored by reference, so changes the caller makes later show through
        /// here.
        /// </summary>
        public List<IExpressionResult> Operands { get; }
    }

    internal class FilterResult
    {
        public FilterResult(IExpressionResult expression, string originalExpression)
        {
            Expression = expression;
            OriginalExpression = originalExpression;
        }

        public IExpressionResult Expression { get; }

        public string OriginalExpression { get; }
    }
}
