namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    /// <summary>
    /// Маломальский сериализатор объектов в бинарный формат.
    /// </summary>
    public interface ICoreApiSerializer
    {
        /// <summary>
        /// ContentType describes the request bodies it writes, and Accept is the format it expects
        /// back.
        /// </summary>
        string ContentType { get; }
        string Accept { get; }

        byte[] Serialize<T>(T obj);
        T Deserialize<T>(byte[] bytes);
    }
}
