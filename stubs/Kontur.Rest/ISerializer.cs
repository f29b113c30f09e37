// Stand-in for Kontur.Rest (not served by any registry): the serializer contract that REST clients and
// services share; the Portal model implements it (Portal.Common.JsonSerializer, Portal.DataModel.Permissions.Serializer).
using System.IO;

namespace Kontur.Rest
{
    public interface ISerializer
    {
        string ContentType { get; }

        void Serialize<T>(T item, Stream outputStream);

        string Serialize<T>(T item);

        T Deserialize<T>(Stream inputStream);

        T Deserialize<T>(string inputString);

        ISerializedVariables CreateVariables(Stream inputStream);

        ISerializedVariables CreateVariables(string inputString);
    }

    /// <summary>Named values read out of a serialized body.</summary>
    public interface ISerializedVariables
    {
    }
}
