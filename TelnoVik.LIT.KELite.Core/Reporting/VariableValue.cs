// Reporting.Api.Models.Info.Event: the value of one variable of an event sent to the reporting service. Written with the core
// (the reporting service's own client library is not served): a typed value that the plain types the program's metrics
// carry convert to.
using System;

namespace Reporting.Api.Models.Info.Event
{
    public enum VariableType
    {
        String,
        Number,
        Uuid,
        Boolean
    }

    public sealed class VariableValue
    {
        public VariableValue(VariableType type, object value)
        {
            Type = type;
            Value = value;
        }

        public VariableType Type { get; }

        /// <summary>A string, a long, a Guid or a bool, as the type says.</summary>
        public object Value { get; }

        /// <summary>A null text gives no value at all, so the variable is sent empty.</summary>
        public static implicit operator VariableValue(string value) => value == null ? null : new VariableValue(VariableType.String, value);

        public static implicit operator VariableValue(int value) => new VariableValue(VariableType.Number, (long)value);

        public static implicit operator VariableValue(long value) => new VariableValue(VariableType.Number, value);

        public static implicit operator VariableValue(Guid value) => new VariableValue(VariableType.Uuid, value);

        public static implicit operator VariableValue(bool value) => new VariableValue(VariableType.Boolean, value);
    }
}
