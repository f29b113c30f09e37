/*
 * Enumerates wire formats, each tagged with its MIME type through ContentType. Json is 0 and so is
 * the default value.
 */
namespace TelnoVik.Billy.Core.Serialization
{
    internal enum SerializationFormat
    {
        [ContentType("application/json")]
        Json,
        [ContentType("application/x-protobuf")]
        Protobuf,
        [ContentType("application/x-grobuf")]
        Grobuf,
        [ContentType("application/xml")]
        Xml
    }
}
