/*
 * Merges several byte streams into one buffer. Conference treats an empty result as nothing to
 * encode.
 */
namespace TelnoVik.Talk.ConferenceTools.TransferData.Mixer;

public interface IAudioMixer
{
    byte[] MixPcmAudio(params byte[][] streams);
}
