/*
 * Finds each concrete operation compiler in its own assembly and dispatches operations to them by
 * operation type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kontur.Forms.Core.TypeLoading;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers
{
    internal class OperationCompilerFactory : IOperationCompilerFactory
    {
        private readonly Dictionary<OperationType, IOperationCompiler> compilers;

        public OperationCompilerFactory()
        {
            // Each compiler is built with this factory as its constructor argument, so it can
            // compile nested operands back through Compile. A type without such a constructor
            // fails to be created, and two compilers with the same OperationType make ToDictionary
            // throw.
            compilers = (
                from type in GetType().Assembly.GetLoadableTypes()
                where typeof(IOperationCompiler).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface
                select (IOperationCompiler)Activator.CreateInstance(type, this)).ToDictionary(x => x.OperationType, x => x);
        }
        
        public OperationResult Compile(IOperation operation, ICompilationContext context)
        {
            // Operation types without a registered compiler throw here instead of emitting
            // nothing.
            if (!compilers.TryGetValue(operation.OperationType, out var compiler))
            {
                throw new InvalidOperationException($"Неизвестная операция {operation.OperationType}");
            }

            return compiler.Compile(operation, context);
        }
    }
}
