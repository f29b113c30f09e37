/*
 * Pairs a filter's operation with its source expression and derives a function name from a path
 * and that expression.
 */
using System;

using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary
{
    internal class FilterInfo
    {
        public FilterInfo(IOperation operation, string originalExpression)
        {
            Operation = operation;
            OriginalExpression = originalExpression;
        }

        public IOperation Operation { get; }
        public string OriginalExpression { get; }

        /// <summary>
        /// Only spaces are replaced: path "a/b" with expression "x &gt; 1" gives
        /// "Filter_a/b/x_&gt;_1".
        /// </summary>
        public static string GetFilterFuncName(string path, string originalExpression)
        {
            return ("Filter_"+ path + "/" + originalExpression).Replace(" ", "_");
        }
    }
}
