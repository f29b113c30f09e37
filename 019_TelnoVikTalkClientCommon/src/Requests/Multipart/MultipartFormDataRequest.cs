/*
 * Collects byte-array parts, stream parts and named string fields, then assembles them into one
 * multipart/form-data body. Each Create overload starts a request with a single file part, and
 * AddStringContent adds text fields afterwards. Build must come last.
 */
using System.Net.Http.Headers;

namespace TelnoVik.Talk.Client.Common.Requests.Multipart;

public class MultipartFormDataRequest : ITalkRequestBuilder
{
    public HttpContent Build()
    {
        // The boundary is 16 dashes followed by 32 hex digits from a new GUID, so every Build call
        // yields a fresh 48-character boundary. Byte parts are added first, then stream parts,
        // then string fields.
        var result = new MultipartFormDataContent(boundary: $"{BoundaryPrefix}{Guid.NewGuid():N}");
        foreach (var chunk in _chunks)
            result.Add(chunk.Build());
        foreach (var chunk in _streamChunks)
            result.Add(chunk.Build());
        foreach (var (key, value) in _stringContentsDict)
            result.Add(value, key);

        return result;
    }

    public static MultipartFormDataRequest Create(string name, string fileName, byte[] content, string contentType)
    {
        return new MultipartFormDataRequest
        {
            _chunks = {new MultipartChunk(name, fileName, content, contentType)},
        };
    }

    public static MultipartFormDataRequest Create(string name, string fileName, System.IO.Stream content, string contentType)
    {
        return new MultipartFormDataRequest
        {
            _streamChunks = {new StreamMultipartChunk(name, fileName, content, contentType)}
        };
    }

    public void AddStringContent(string name, string content)
    {
        // Dictionary.Add throws ArgumentException when the same field name is added twice.
        _stringContentsDict.Add(name, new StringContent(content));
    }

    private readonly List<MultipartChunk> _chunks = new List<MultipartChunk>();
    private readonly List<StreamMultipartChunk> _streamChunks = new List<StreamMultipartChunk>();
    private readonly Dictionary<string, StringContent> _stringContentsDict = new Dictionary<string, StringContent>();

    private static readonly string BoundaryPrefix = new string('-', 16);
}
