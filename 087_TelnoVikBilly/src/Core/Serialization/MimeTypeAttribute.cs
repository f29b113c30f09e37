/*
 * Holds one MIME type string on an enum field; SerializationTypeExtensions reads it through
 * GetMimeType for each SerializationType value.
 */
using System;

using JetBrains.Annotations;

namespace TelnoVik.Billy.Core.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    internal class MimeTypeAttribute : Attribute
    {
        public MimeTypeAttribute(string mimeType)
        {
            MimeType = mimeType;
        }

        public string MimeType { get; set; }
    }
}
