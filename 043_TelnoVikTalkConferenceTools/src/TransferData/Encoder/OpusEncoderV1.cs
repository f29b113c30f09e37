/*
 * Feeds PCM into an OpusStreamWriter that wraps a Concentus encoder, and re-raises each packet the
 * writer emits as OnEncoded.
 */
using Concentus.Enums;
using Concentus.Structs;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.ConferenceTools.TransferData.Patch;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Encoder;

public class OpusEncoderV1: IEncoder
{
    private readonly OpusStreamWriter _opusStreamWriter;
    public event Action<byte[]>? OnEncoded;
    public OpusEncoderV1(AudioFormat audioFormat, int inputClockRate, int inputChannels)
    {
        // The encoder runs at the target clock rate with the input's channel count, while the
        // writer is given the input clock rate.
        var centusOpusEncoder = new OpusEncoder(audioFormat.ClockRate, inputChannels, OpusApplication.OPUS_APPLICATION_AUDIO);
        _opusStreamWriter = new OpusStreamWriter(centusOpusEncoder, inputClockRate);
        _opusStreamWriter.OnWriteOpusData += data =>
        {
            OnEncoded?.Invoke(data);
        };
    }
    public void AddData(short[] data)
    {
        _opusStreamWriter.WriteSamples(data, 0, data.Length);
    }
   
}
