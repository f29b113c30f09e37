using System;

namespace TelnoVik.LIT.KELite.Core.Service.NHibernateTools
{
    /// <summary>
    /// A mapped property of a persisted class, as the query builder names it: the class (its table), the property
    /// and the type of its values. Two fields are equal when all three are.
    /// </summary>
    public sealed class Field : IEquatable<Field>
    {
        public Field(Type tableType, string name, Type valueType)
        {
            TableType = tableType ?? throw new ArgumentNullException(nameof(tableType));
            Name = name ?? throw new ArgumentNullException(nameof(name));
            ValueType = valueType ?? throw new ArgumentNullException(nameof(valueType));
        }

        /// <summary>The persisted class whose property this is.</summary>
        public Type TableType { get; }

        /// <summary>The property's name (a dotted path for a component's or a referenced entity's property).</summary>
        public string Name { get; }

        public Type ValueType { get; }

        public bool Equals(Field other) =>
            other != null && TableType == other.TableType && Name == other.Name && ValueType == other.ValueType;

        public override bool Equals(object obj) => Equals(obj as Field);

        public override int GetHashCode() => unchecked((TableType.GetHashCode() * 397 ^ Name.GetHashCode()) * 397 ^ ValueType.GetHashCode());

        public override string ToString() => TableType.Name + "." + Name;
    }
}
