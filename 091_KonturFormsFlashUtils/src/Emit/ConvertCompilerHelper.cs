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
        public static void ConvertType(this GroboIL il, Type from, Type to)
        {
            if (from == to)
                return;

            var fromUnderlying = Nullable.GetUnderlyingType(from);
            var toUnderlying = Nullable.GetUnderlyingType(to);

            // Anything -> string: the invariant text of the value, null for an empty value.
            if (to == typeof(string) && from != typeof(string))
            {
                if (from.IsValueType)
                    il.Box(from);
                il.Call(typeof(ValueConverters).GetMethod(nameof(ValueConverters.ToInvariantString)));
                return;
            }

            // string -> number, date or bool: parsed, null when it does not parse.
            if (from == typeof(string))
            {
                var parse = GetStringParser(toUnderlying ?? to);
                if (parse != null)
                {
                    il.Call(parse);
                    ConvertType(il, parse.ReturnType, to);
                    return;
                }
            }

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

            if (from == typeof(decimal) && (to == typeof(int) || to == typeof(long) || to == typeof(double)))
            {
                il.Call(typeof(decimal).GetMethod("To" + to.Name, new[] { typeof(decimal) }));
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

        private static System.Reflection.MethodInfo GetStringParser(Type to)
        {
            if (to == typeof(decimal) || to == typeof(int) || to == typeof(long) || to == typeof(double))
                return typeof(ValueConverters).GetMethod(nameof(ValueConverters.ToNullableDecimal));
            if (to == typeof(DateTime))
                return typeof(ValueConverters).GetMethod(nameof(ValueConverters.ToNullableDate));
            if (to == typeof(bool))
                return typeof(ValueConverters).GetMethod(nameof(ValueConverters.ToNullableBool));
            return null;
        }

        /// <summary>
        /// Wraps a value of a non-nullable value type on the stack into its nullable form, so a
        /// missing value can be told apart; returns the type now on the stack.
        /// </summary>
        public static Type ConvertToNullable(this GroboIL il, Type type)
        {
            if (!type.IsValueType || Nullable.GetUnderlyingType(type) != null || type == typeof(void))
                return type;
            var nullable = typeof(Nullable<>).MakeGenericType(type);
            il.Newobj(nullable.GetConstructor(new[] { type }));
            return nullable;
        }

        /// <summary>
        /// Brings a value of an outside method or member to the types the rules compute with:
        /// numbers become decimal?, dates DateTime?; strings, bools and other types stay. Returns the
        /// type now on the stack.
        /// </summary>
        public static Type ConvertToSystemType(this GroboIL il, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying == typeof(int) || underlying == typeof(long) || underlying == typeof(double) || underlying == typeof(decimal))
            {
                ConvertType(il, type, typeof(decimal?));
                return typeof(decimal?);
            }
            if (underlying == typeof(DateTime))
            {
                ConvertType(il, type, typeof(DateTime?));
                return typeof(DateTime?);
            }
            return type;
        }
    }
}
