namespace TelnoVik.Billy.Core.Serialization
{
    /// <summary>
    /// Each member's ContentType attribute gives the media type sent for that format.
    /// </summary>
    internal enum SerializationType
    {
        [ContentType("application/json")]
        Json = 0,

        [ContentType("application/x-protobuf")]
        Protobuf = 1,

        [ContentType("application/x-grobuf")]
        Grobuf = 2,

        [ContentType("application/xml")]
        Xml = 3,

        /// <summary>
        /// Differs from Json's content type, so the two JSON formats stay distinguishable.
        /// </summary>
        [ContentType("application/json-stj")]
        SystemTextJson = 4,
    }
}
