/*
 * Wire formats, each tagged with a ContentType attribute that holds its MIME type string.
 */
namespace TelnoVik.Billy.Core.Serialization
{
    internal enum SerializationType
    {
        /// <summary>
        /// Json has value zero, so an unset SerializationType means JSON.
        /// </summary>
        [ContentType("application/json")]
        Json = 0,

        [ContentType("application/x-protobuf")]
        Protobuf = 1,

        [ContentType("application/x-grobuf")]
        Grobuf = 2,

        [ContentType("application/xml")]
        Xml = 3,
    }
}
