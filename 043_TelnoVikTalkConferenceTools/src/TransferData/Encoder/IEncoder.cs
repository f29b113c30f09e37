/*
 * Takes 16-bit samples and raises OnEncoded with encoded bytes. Conference feeds it mixed audio.
 */
using System;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Encoder;

public interface IEncoder
{
    void AddData(short[] data);

    event Action<byte[]> OnEncoded;
}
