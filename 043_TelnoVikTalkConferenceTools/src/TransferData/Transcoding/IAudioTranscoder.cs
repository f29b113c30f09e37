/*
 * Accepts source audio and raises OnTranscoded with an RTP duration and the output bytes.
 */
using System;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Transcoding;

public interface IAudioTranscoder
{
    void AddAudio(byte[] sourceAudio);
    event Action<uint, byte[]>? OnTranscoded;
}
