namespace TelnoVik.Talk.ConferenceTools.TransferData.Transcoding;

/// <summary>
/// Clock rate and channel count of interleaved 16-bit PCM.
/// </summary>
public record ReSamplerInfo(int ClockRate, int Channels);

/// <summary>
/// Converts interleaved 16-bit PCM between clock rates (linear interpolation) and channel counts
/// (mono is copied to every channel; several channels are averaged into mono).
/// </summary>
public class ReSampler
{
    private readonly ReSamplerInfo _input;
    private readonly ReSamplerInfo _output;

    public ReSampler(ReSamplerInfo input, ReSamplerInfo output)
    {
        _input = input;
        _output = output;
    }

    public short[] Process(short[] data)
    {
        var inChannels = Math.Max(1, _input.Channels);
        var outChannels = Math.Max(1, _output.Channels);
        var frames = data.Length / inChannels;

        // To mono first.
        var mono = new short[frames];
        for (var i = 0; i < frames; i++)
        {
            var sum = 0;
            for (var c = 0; c < inChannels; c++) sum += data[i * inChannels + c];
            mono[i] = (short)(sum / inChannels);
        }

        if (_input.ClockRate != _output.ClockRate && frames > 0)
        {
            var outFrames = (int)((long)frames * _output.ClockRate / _input.ClockRate);
            var resampled = new short[outFrames];
            var step = (double)_input.ClockRate / _output.ClockRate;
            for (var i = 0; i < outFrames; i++)
            {
                var pos = i * step;
                var left = (int)pos;
                var right = Math.Min(left + 1, frames - 1);
                var fraction = pos - left;
                resampled[i] = (short)Math.Round(mono[left] + (mono[right] - mono[left]) * fraction);
            }

            mono = resampled;
        }

        if (outChannels == 1) return mono;
        var result = new short[mono.Length * outChannels];
        for (var i = 0; i < mono.Length; i++)
        for (var c = 0; c < outChannels; c++)
            result[i * outChannels + c] = mono[i];
        return result;
    }
}
