/*
 * Compiles any operation into a compilation context, and is the factory the context's loaders
 * receive for compiling nested operations.
 */
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers
{
    internal interface IOperationCompilerFactory
    {
        OperationResult Compile(IOperation operation, ICompilationContext context);
    }
}
