/*
 * Enumerates the supported wire formats, each tagged with its MIME type; SystemTextJson has its
 * own MIME string, distinct from the one for Json.
 */
namespace TelnoVik.Billy.Core.Serialization
{
    internal enum SerializationType
    {
        [MimeType("application/json")]
        Json = 0,

        [MimeType("application/x-protobuf")]
        Protobuf = 1,

        [MimeType("application/x-grobuf")]
        Grobuf = 2,

        [MimeType("application/xml")]
        Xml = 3,

        [MimeType("application/json-stj")]
        SystemTextJson = 4,
    }
}
