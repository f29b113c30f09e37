/*
 * Decrypt inputs share DecryptRequestBase.GetStreamContent. This variant wraps its bytes in a new
 * MemoryStream on every call.
 */
using System.IO;

namespace Portal.DataModel.Enigma.Requests
{
    public class DecryptRequest : DecryptRequestBase
    {
        public byte[] Content { get; set; }

        public override Stream GetStreamContent() => new MemoryStream(Content);
    }

    public abstract class DecryptRequestBase
    {
        public abstract Stream GetStreamContent();
    }
}
