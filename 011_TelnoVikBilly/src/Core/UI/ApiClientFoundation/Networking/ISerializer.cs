/*
 * Pairs generic byte-array serialization with the Accept and ContentType strings used for
 * requests.
 */
namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

public interface ISerializer
{
    string Accept { get; }
    string ContentType { get; }
    byte[] Serialize<T>(T obj);
    T Deserialize<T>(byte[] bytes);
}
