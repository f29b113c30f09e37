/*
 * Compression contract in four shapes. Each direction accepts either data or a stream, and names
 * the algorithm either by URN string or by ExternCompressionEnum. Data inputs come back as
 * IDataWithSize and streams come back as streams, so callers pick the overload by what they hold.
 */
using System.IO;
using TelnoVik.LIT.KELite.Tools.Data;

namespace KE.API
{
    public interface IContentCompressor
    {
        IDataWithSize Compress(IData data, string compressionTypeUrn);
        Stream Compress(Stream content, string compressionTypeUrn);
        IDataWithSize Compress(IData data, TransportObjects.ExternCompressionEnum compressionType);
        Stream Compress(Stream content, TransportObjects.ExternCompressionEnum compressionType);

        IDataWithSize Decompress(IData data, string compressionTypeUrn);
        Stream Decompress(Stream content, string compressionTypeUrn);
        IDataWithSize Decompress(IData data, TransportObjects.ExternCompressionEnum compressionType);
        Stream Decompress(Stream content, TransportObjects.ExternCompressionEnum compressionType);
    }
}
