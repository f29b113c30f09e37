using System;

namespace Kontur.Forms.Flash.Utils.Emit.Objects
{
    /// <summary>
    /// Where a field of a generated result object takes its value from.
    /// </summary>
    public enum SourceType
    {
        Self,
        Out
    }

    public class CustomFieldInfo
    {
        public CustomFieldInfo(string name, Type type, SourceType sourceType)
        {
            Name = name;
            Type = type;
            SourceType = sourceType;
        }

        public string Name { get; }

        public Type Type { get; }

        public SourceType SourceType { get; }
    }
}
