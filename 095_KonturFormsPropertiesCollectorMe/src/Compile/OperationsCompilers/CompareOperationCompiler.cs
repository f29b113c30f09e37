/*
 * Provides the shared IL for binary comparisons returning bool. Both operands are compiled, and
 * int operands are widened to decimal? so they can meet decimal values. The two values are stored
 * into locals of one common type. A null check then decides whether to call the operator method a
 * subclass supplies for decimal, string or DateTime, or to push 0. IsCommutative changes that null
 * check.
 */
using GrEmit;
using System;
using System.Reflection;
using Kontur.Forms.Flash.Utils.Emit;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Suppliers;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Operations;
using Kontur.Forms.PropertiesCollector.Mechanics.Dto.Auxiliary;
using Kontur.Forms.PropertiesCollector.Mechanics.Compile.Auxiliary;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.OperationsCompilers
{
    internal abstract class CompareOperationCompiler<TOperation> : OperationCompilerBase<TOperation>
        where TOperation : CompareOperation
    {
        /// <summary>
        /// Each operator property must name a static method that takes two unwrapped values of its
        /// type and returns bool, because EmitCompare leaves its result as the operation's value.
        /// </summary>
        protected abstract MethodInfo DecimalEqualityOperator { get; }
        protected abstract MethodInfo StringEqualityOperator { get; }
        protected abstract MethodInfo DateTimeEqualityOperator { get; }
        /// <summary>
        /// When true, the comparison also runs when both operands are null. When false, it runs
        /// only when both are non-null.
        /// </summary>
        protected abstract bool IsCommutative { get; }

        public CompareOperationCompiler(OperationType operationType, IOperationCompilerFactory operationCompilerFactory)
            : base(operationType, operationCompilerFactory)
        {
        }

        protected override Dto.Auxiliary.OperationResult Compile(TOperation operation, ICompilationContext context)
        {
            // Compiling left and then right leaves the right value on top of the stack. Both the
            // conversions and the stores below rely on that order.
            var leftType = OperationCompilerFactory.Compile(operation.LeftOperation, context);
            var rightType = OperationCompilerFactory.Compile(operation.RightOperation, context);

            var il = context.Il;
            if (leftType == Dto.Auxiliary.OperationResult.Int && rightType == Dto.Auxiliary.OperationResult.NullableDecimal)
                leftType = ConvertLeftToNullableDecimal(il, leftType, rightType);
            else if (leftType == Dto.Auxiliary.OperationResult.NullableDecimal && rightType == Dto.Auxiliary.OperationResult.Int)
                rightType = ConvertRightToNullableDecinal(il, rightType);
            else if (leftType == Dto.Auxiliary.OperationResult.Int && rightType == Dto.Auxiliary.OperationResult.Int)
            {
                leftType = ConvertLeftToNullableDecimal(il, leftType, rightType);
                rightType = ConvertRightToNullableDecinal(il, rightType);
            }


            // After widening, any remaining mismatch, such as string against decimal?, fails at
            // compile time.
            if (leftType != rightType)
                throw new InvalidOperationException($"Unable to perform 'Gt/Ge/Lt/Le/Eq' operation on types '{leftType}' and '{rightType}'");

            var type = leftType.ToType();
            var right = il.DeclareLocal(type);
            // Right is popped first because it is on top of the stack.
            il.Stloc(right);

            var left = il.DeclareLocal(type);
            il.Stloc(left);

            il.EmitIfThenElse(
                _il =>
                {
                    if (!IsCommutative)
                    {
                        _il.IsNotNull(type, left);
                        _il.IsNotNull(rightType.ToType(), right);
                        _il.And();
                    }
                    else
                    {
                        _il.IsNotNull(type, left);
                        _il.IsNotNull(rightType.ToType(), right);
                        _il.And();
                        // This second half pushes true only when both operands are null. Example
                        // with Eq: null and null reach EmitCompare, while null and 5 take the else
                        // branch and push 0.
                        _il.IsNotNull(type, left);
                        _il.EmitNot();
                        _il.IsNotNull(rightType.ToType(), right);
                        _il.EmitNot();
                        _il.And();
                        _il.Or();
                    }
                },
                _il => EmitCompare(_il, left, right),
                _il => _il.Ldc_I4(0));

            return Dto.Auxiliary.OperationResult.Bool;
        }

        /// <summary>
        /// Converts the value on top of the stack, which is the right operand, to decimal?, so no
        /// local is needed.
        /// </summary>
        private Dto.Auxiliary.OperationResult ConvertRightToNullableDecinal(GroboIL il, Dto.Auxiliary.OperationResult rightType)
        {
            ConvertCompilerHelper.ConvertType(il, rightType.ToType(), Dto.Auxiliary.OperationResult.NullableDecimal.RealType);
            return Dto.Auxiliary.OperationResult.NullableDecimal;
        }

        /// <summary>
        /// The left value lies under the right one, so the right value is parked in a local, the
        /// left value is converted, and the right value is pushed back. Example: stack [3, 5.0m]
        /// becomes [3m?, 5.0m?].
        /// </summary>
        private Dto.Auxiliary.OperationResult ConvertLeftToNullableDecimal(GroboIL il, Dto.Auxiliary.OperationResult leftType,
            Dto.Auxiliary.OperationResult rightType)
        {
            var right = il.DeclareLocal(rightType.RealType);
            il.Stloc(right);

            ConvertCompilerHelper.ConvertType(il, leftType.ToType(),
                Dto.Auxiliary.OperationResult.NullableDecimal.RealType);

            il.Ldloc(right);
            return Dto.Auxiliary.OperationResult.NullableDecimal;
        }

        private void EmitCompare(GroboIL il, GroboIL.Local left, GroboIL.Local right)
        {
            // The types of both locals match at this point, so only the left type picks the case.
            // The right type appears only in the error message.
            var leftType = left.Type.ToOperationResult().OperationResultType;
            var rightType = right.Type.ToOperationResult().OperationResultType;
            switch (leftType)
            {
            case OperationResultType.NullableDecimal:
                il.Ldloc(left);
                // The nullable values are unwrapped before the call, because the operator methods
                // take plain decimal and DateTime.
                ConvertCompilerHelper.ConvertType(il, typeof(decimal?), typeof(decimal));
                il.Ldloc(right);
                ConvertCompilerHelper.ConvertType(il, typeof(decimal?), typeof(decimal));
                il.Call(DecimalEqualityOperator);
                break;
            case OperationResultType.String:
                il.Ldloc(left);
                il.Ldloc(right);
                il.Call(StringEqualityOperator);
                break;
            case OperationResultType.NullableDate:
                il.Ldloc(left);
                ConvertCompilerHelper.ConvertType(il, typeof(DateTime?), typeof(DateTime));
                il.Ldloc(right);
                ConvertCompilerHelper.ConvertType(il, typeof(DateTime?), typeof(DateTime));
                il.Call(DateTimeEqualityOperator);
                break;
            // Bool operands, or anything else not handled above, reach this case and fail during
            // compilation.
            default:
                throw new NotSupportedException($"Unable to perform 'Gt/Ge/Lt/Le/Eq' operation on types '{leftType}' and '{rightType}'");
            }
        }
    }
}
