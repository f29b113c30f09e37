using System;
using System.Globalization;
using GrEmit;

namespace Kontur.Forms.Flash.Utils.Emit
{
    /// <summary>
    /// Emits the turning of the value on the stack into text, with an optional .NET format.
    /// </summary>
    public static class StringifyCompilerHelper
    {
        public static void ConvertToStringFormat(this GroboIL il, Type type, string format)
        {
            if (type.IsValueType)
                il.Box(type);
            il.Ldstr(format ?? string.Empty);
            il.Call(typeof(StringifyCompilerHelper).GetMethod(nameof(Format)));
        }

        /// <summary>
        /// Invariant text of a value: null gives "", a formattable value uses the format when one
        /// is given.
        /// </summary>
        public static string Format(object value, string format)
        {
            switch (value)
            {
                case null:
                    return string.Empty;
                case IFormattable formattable:
                    return formattable.ToString(string.IsNullOrEmpty(format) ? null : format, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }
    }
}
