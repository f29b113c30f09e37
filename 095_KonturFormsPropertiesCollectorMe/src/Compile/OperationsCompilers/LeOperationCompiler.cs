/*
 * Gives the shared comparison compiler its "less or equal" pieces. The decimal and DateTime <=
 * operator methods are taken from lambda expressions. Strings are refused, and the operation is
 * flagged as non-commutative so the order of the operands is kept.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using GrEmit.Utils;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
	internal class LeOperationCompiler : CompareOperationCompiler<LeOperation>
	{
		public LeOperationCompiler(IOperationCompilerFactory operationCompilerFactory)
			: base(OperationType.Le, operationCompilerFactory)
		{
		}

		protected override MethodInfo DecimalEqualityOperator
		{
			get 
			{
				// The lambda serves only to pick out the decimal <= operator method. Its zero
				// operand is never emitted.
				return HackHelpers.GetMethodDefinition((decimal x) => x <= new decimal(0));
			}
		}

		protected override MethodInfo StringEqualityOperator
		{
			// A 'le' on strings throws at compile time when this property is read.
			get { throw new NotSupportedException("Нельзя применять операцию 'Le' к строкам"); }
		}

		protected override MethodInfo DateTimeEqualityOperator
		{
			get { return HackHelpers.GetMethodDefinition((DateTime x) => x <= DateTime.MinValue); }
		}

		protected override bool IsCommutative
		{
			// The operands cannot be exchanged: 2 <= 7 is true, but 7 <= 2 is false.
			get { return false; }
		}
	}
}
