using System;

namespace Kontur.Forms.Flash.Utils.Emit
{
    /// <summary>
    /// One parameter of a method that generated code calls; an out parameter is passed by reference
    /// and its value is kept under OutName.
    /// </summary>
    public class ParameterDescription
    {
        public ParameterDescription(Type type, bool isOut = false, string outName = null)
        {
            Type = type ?? throw new ArgumentNullException(nameof(type));
            IsOut = isOut;
            OutName = outName;
            if (isOut && string.IsNullOrEmpty(outName))
                throw new ArgumentException("An out parameter needs a name", nameof(outName));
        }

        public Type Type { get; }

        public bool IsOut { get; }

        public string OutName { get; }

        /// <summary>
        /// The type as it stands in the method signature: by reference for an out parameter.
        /// </summary>
        public Type SignatureType => IsOut ? Type.MakeByRefType() : Type;

        public override string ToString() => IsOut ? $"out {Type} {OutName}" : Type.ToString();
    }
}
