/*
 * Reads an Ogg Opus file fully into memory and decodes it packet by packet to 48 kHz stereo PCM.
 * The decoded packets can be returned as shorts or as bytes. They can also be re-encoded to Opus
 * through the encoder factory, whose encoder emits packets through an event that Get collects into
 * its result list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Concentus.Oggfile;
using Concentus.Structs;
using SIPSorceryMedia.Abstractions;
using TelnoVik.Talk.ConferenceTools.TransferData;
using TelnoVik.Talk.ConferenceTools.TransferData.Decoder;

namespace TelnoVik.Talk.ConferenceTools.Tools;

public class OpusFileReader
{
    private readonly string _fileName;

    public OpusFileReader(string fileName)
    {
        _fileName = fileName;
    }

    public List<byte[]> GetEncoded()
    {
        // Returns decoded PCM converted to bytes, one array per Ogg packet, rather than Opus data.
        return GetEncoded32().Select(AudioUtils.ShortsToBytes).ToList();
    }

    public List<byte[]> Get()
    {
        var result = new List<byte[]>();
        var encoded32 = GetEncoded32();
        var encoderFactory = new EncoderFactory();
        var sampleRate = 48000;
        var encoder = encoderFactory.Create(new AudioFormat(AudioCodecsEnum.OPUS, 1, sampleRate, 2, null), 48000, 2);
        encoder.OnEncoded += (data) => { result.Add(data); };

        foreach (var bytes in encoded32)
        {
            encoder.AddData(bytes);
        }

        // Blocks, polling every 100 ms, until the encoder has emitted as many packets as PCM
        // packets were fed in.
        while (result.Count < encoded32.Count)
        {
            Task.Delay(100).Wait();
        }

        return result;
    }

    public List<short[]> GetEncoded32()
    {
        var arrays = new List<short[]>();
        using (var ms = new MemoryStream(File.ReadAllBytes(_fileName)))
        {
            var outStream = new OpusOggReadStream(new OpusDecoder(48000, 2), ms);
            while (outStream.HasNextPacket)
            {
                var decodedPacket = outStream.DecodeNextPacket();
                arrays.Add(decodedPacket);
            }
            return arrays;
        }
    }
}
