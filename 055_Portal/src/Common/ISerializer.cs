using System.IO;

namespace Portal.Common
{
    /// <summary>
    /// A body format of the Portal services: JSON (JsonSerializer) or the plain-text permissions format
    /// (Portal.DataModel.Permissions.Serializer).
    /// </summary>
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
