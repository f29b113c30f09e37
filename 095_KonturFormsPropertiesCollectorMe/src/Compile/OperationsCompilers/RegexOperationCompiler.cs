/*
 * Compiles a regex operation by letting the compilation context push the Regex object for it onto
 * the evaluation stack; no operands are compiled here, and the result type is derived from Regex
 * with the same type-to-result conversion used for plugin types.
 */
using System.Text.RegularExpressions;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal class RegexOperationCompiler : OperationCompilerBase<RegexOperation>
    {
        public RegexOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
            : base(OperationType.Regex, operationCompilerFactory)
        {
        }

        protected override OperationResult Compile(RegexOperation operation, ICompilationContext context)
        {
            context.LoadRegex(operation);
            return typeof(Regex).ToOperationResult();
        }
    }
}
