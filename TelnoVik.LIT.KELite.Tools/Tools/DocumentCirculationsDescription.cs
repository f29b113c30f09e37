// TelnoVik.LIT.DocumentCirculationsDescription: who signed a document of a docflow. A signature type is kept under
// its name (the signatureTypeName column of the Signatures table), so two types with one name are equal.
using System;

namespace TelnoVik.LIT.DocumentCirculationsDescription
{
    public sealed class SignatureType : IEquatable<SignatureType>
    {
        public SignatureType(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }

        public bool Equals(SignatureType other) => !ReferenceEquals(other, null) && string.Equals(Name, other.Name, StringComparison.Ordinal);
        public override bool Equals(object obj) => Equals(obj as SignatureType);
        public override int GetHashCode() => StringComparer.Ordinal.GetHashCode(Name);
        public override string ToString() => Name;

        public static bool operator ==(SignatureType left, SignatureType right) => ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        public static bool operator !=(SignatureType left, SignatureType right) => !(left == right);

        /// <summary>The type a signature keeps by name (its stored name, as ISignature.SignatureTypeObsolete); none for none.</summary>
        public static implicit operator SignatureType(string name) => name == null ? null : new SignatureType(name);
    }

    /// <summary>The signers a docflow knows.</summary>
    public static class SignatureTypes
    {
        public static readonly SignatureType Chief = new SignatureType("chief");
        public static readonly SignatureType Inspection = new SignatureType("inspection");
        public static readonly SignatureType Organization = new SignatureType("organization");
        public static readonly SignatureType PFRRepresentative = new SignatureType("pfrRepresentative");
        public static readonly SignatureType PFRBookkeeper = new SignatureType("pfrBookkeeper");
        public static readonly SignatureType Provider = new SignatureType("provider");
    }
}
