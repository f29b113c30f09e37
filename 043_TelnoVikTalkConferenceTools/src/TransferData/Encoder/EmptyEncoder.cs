/*
 * Raises OnEncoded synchronously with the samples' raw bytes, unchanged, for every AddData call.
 */
namespace TelnoVik.Talk.ConferenceTools.TransferData.Encoder;

public class EmptyEncoder : IEncoder
{
    public void AddData(short[] data)
    {
        OnEncoded?.Invoke(AudioUtils.ShortsToBytes(data));
    }

    public event Action<byte[]>? OnEncoded;
}
