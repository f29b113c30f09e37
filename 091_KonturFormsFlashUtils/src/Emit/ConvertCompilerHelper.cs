using System;
using GrEmit;
using Kontur.Forms.Interoperability;

namespace Kontur.Forms.Flash.Utils.Emit
{
    /// <summary>
    /// Emits the conversion of the value on the stack from one type to another.
    /// </summary>
    public static class ConvertCompilerHelper
    {
        public static void ConvertType(GroboIL il, Type from, Type to)
        {
            if (from == to)
                return;

            var fromUnderlying = Nullable.GetUnderlyingType(from);
            var toUnderlying = Nullable.GetUnderlyingType(to);

            // T? -> anything: unwrap (an empty value becomes default(T)), then convert T.
            if (fromUnderlying != null && !to.IsAssignableFrom(from))
            {
                il.Call(typeof(LazyCoderMethods).GetMethod(nameof(LazyCoderMethods.GetValueOrDefault)).MakeGenericMethod(fromUnderlying));
                ConvertType(il, fromUnderlying, to);
                return;
            }

            // T -> U?: convert to U, then wrap.
            if (toUnderlying != null && from.IsValueType)
            {
                ConvertType(il, from, toUnderlying);
                il.Newobj(to.GetConstructor(new[] { toUnderlying }));
                return;
            }

            if (to == typeof(decimal) && (from == typeof(int) || from == typeof(long) || from == typeof(double)))
            {
                il.Newobj(typeof(decimal).GetConstructor(new[] { from }));
                return;
            }

            if (to.IsAssignableFrom(from))
            {
                if (from.IsValueType && !to.IsValueType)
                    il.Box(from);
                return;
            }

            if (!from.IsValueType && from.IsAssignableFrom(to))
            {
                if (to.IsValueType)
                    il.Unbox_Any(to);
                else
                    il.Castclass(to);
                return;
            }

            throw new NotSupportedException($"Conversion from {from} to {to} is not supported");
        }
    }
}
