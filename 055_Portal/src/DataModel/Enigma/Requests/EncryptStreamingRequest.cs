/*
 * Encrypt variant that returns its own stream as it is, without copying.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class EncryptStreamingRequest : EncryptRequestBase
    {
        public Stream ContentStream { get; set; }

        public override Stream GetStreamContent() => ContentStream;
    }
}
