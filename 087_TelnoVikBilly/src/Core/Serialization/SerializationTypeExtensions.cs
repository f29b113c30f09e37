/*
 * Maps each SerializationType to the MIME type on its MimeTypeAttribute.
 */
using System;
using System.Linq;

using TelnoVik.Billy.Core.Serialization.Extensions;

namespace TelnoVik.Billy.Core.Serialization
{
    internal static class SerializationTypeExtensions
    {
        public static string GetMimeType(this SerializationType serializationType)
        {
            return mimeTypes[(int)serializationType];
        }

        /// <summary>
        /// Indexed by numeric value, so members must be numbered 0, 1, 2 without gaps, and each
        /// must carry MimeTypeAttribute.
        /// </summary>
        private static readonly string[] mimeTypes = Enum.GetValues(typeof(SerializationType)).Cast<SerializationType>().Select(x => x.FindAttribute<MimeTypeAttribute>().MimeType).ToArray();
    }
}
