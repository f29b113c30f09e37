using System;

namespace Kontur.KELite.Api.Client.V1.Docflows.POCOs
{
    /// <summary>
    /// The type of a docflow as the API names it in its addresses (for example "fns534-report"); compared by name.
    /// </summary>
    public sealed class DocflowType : IEquatable<DocflowType>
    {
        public DocflowType(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Не задан тип документооборота", nameof(name));
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;

        public bool Equals(DocflowType other) => other != null && string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase);
        public override bool Equals(object obj) => Equals(obj as DocflowType);
        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
    }

    /// <summary>One value of a docflow's meta information.</summary>
    public class DCMetaItemDTO
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
