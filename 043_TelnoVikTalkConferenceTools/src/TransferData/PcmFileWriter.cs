/*
 * Writes PCM samples to a WAV file through NAudio's WaveFileWriter, as 16-bit samples at the given
 * rate and channel count. Flushing is optional per write. Dispose flushes and closes the file.
 */
using NAudio.Wave;

namespace TelnoVik.Talk.ConferenceTools.TransferData;

public class PcmFileWriter : IDisposable
{
    public PcmFileWriter(string fileName, int sampleRate, int channels)
    {
        var waveFormat = new WaveFormat(sampleRate, channels);
        _waveFileWriter = new WaveFileWriter(fileName, waveFormat);
    }

    public void Write(short[] pcm, bool flush)
    {
        _waveFileWriter.WriteSamples(pcm, 0, pcm.Length);
        if (flush)
            _waveFileWriter.Flush();
    }

    /// <summary>
    /// The file has to be disposed; otherwise the writer is never closed.
    /// </summary>
    public void Dispose()
    {
        _waveFileWriter.Flush();
        _waveFileWriter.Dispose();
    }

    private readonly WaveFileWriter _waveFileWriter;
}
