/*
 * Encrypt variant holding bytes. GetStreamContent wraps them in a new MemoryStream on each call.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class EncryptRequest : EncryptRequestBase
    {
        public byte[] Content { get; set; }

        public override Stream GetStreamContent() => new MemoryStream(Content);
    }
}
