/*
 * Mixes several raw 16-bit, 48 kHz stereo PCM buffers with NAudio. Each buffer is converted to
 * 32-bit float, the buffers are summed, and the mix is converted back to 16-bit bytes.
 */
using System.Linq;
using NAudio.Wave;

namespace TelnoVik.Talk.ConferenceTools.TransferData.Mixer;

public class SimpleAudioMixer : IAudioMixer
{
    private readonly byte[] _buffer = new byte[4048];

    public byte[] MixPcmAudio(params byte[][] streams)
    {
        var opusWaveFormat = new WaveFormat(48000, 2);
        using (var mixer = new WaveMixerStream32(streams.Select(s => new WaveChannel32(new RawSourceWaveStream(s, 0, s.Length, opusWaveFormat))), true))
        {
            using (var stream32To16 = new Wave32To16Stream(mixer))
            {
                var result = new MemoryStream();
                var read = -1;
                // Copies the mixed stream out through a 4048-byte buffer until a read returns
                // zero.
                while ((read = stream32To16.Read(_buffer, 0, _buffer.Length)) > 0)
                    result.Write(_buffer, 0, read);
                return result.ToArray();
            }
        }
    }
}
