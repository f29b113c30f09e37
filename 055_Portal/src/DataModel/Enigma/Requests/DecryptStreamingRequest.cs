/*
 * Decrypt variant that returns the caller's own stream, so every call gives the same object at its
 * current position.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class DecryptStreamingRequest : DecryptRequestBase
    {
        public Stream ContentStream { get; set; }

        public override Stream GetStreamContent() => ContentStream;
    }
}
