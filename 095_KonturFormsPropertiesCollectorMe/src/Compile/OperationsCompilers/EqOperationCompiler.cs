/*
 * Supplies the equality operators for decimal, string and DateTime to the shared comparison
 * compiler, and marks the comparison as commutative, so two null operands also reach the
 * comparison.
 */
using System;
using System.Reflection;
using GrEmit.Utils;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class EqOperationCompiler : CompareOperationCompiler<EqOperation>
    {
        public EqOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Eq, operationCompilerFactory)
        {
        }

        // ReSharper disable once AssignNullToNotNullAttribute
        protected override MethodInfo DecimalEqualityOperator =>
            HackHelpers.GetMethodDefinition<decimal>(x => x == 0);

        // ReSharper disable once AssignNullToNotNullAttribute
        protected override MethodInfo StringEqualityOperator =>
            HackHelpers.GetMethodDefinition<string>(x => x == "");

        // ReSharper disable once AssignNullToNotNullAttribute
        protected override MethodInfo DateTimeEqualityOperator =>
            HackHelpers.GetMethodDefinition<DateTime>(x => x == DateTime.MinValue);

        /// <summary>
        /// Set to true, so an equality check whose operands are both null calls the operator
        /// instead of pushing 0.
        /// </summary>
        protected override bool IsCommutative => true;
    }
}
