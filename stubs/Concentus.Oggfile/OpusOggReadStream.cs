// Stand-in for Concentus.Oggfile (the Ogg container add-on of Concentus; no registry here serves it), written from part
// 043's calls: reads an Ogg Opus file (RFC 3533 pages, RFC 7845 mapping), skips the OpusHead/OpusTags header packets
// and decodes each audio packet with the given Concentus decoder.
using System;
using System.Collections.Generic;
using System.IO;
using Concentus.Structs;

namespace Concentus.Oggfile
{
    public class OpusOggReadStream
    {
        private readonly OpusDecoder _decoder;
        private readonly Queue<byte[]> _packets = new Queue<byte[]>();

        public OpusOggReadStream(OpusDecoder decoder, Stream oggStream)
        {
            _decoder = decoder ?? throw new ArgumentNullException(nameof(decoder));
            ReadPackets(oggStream ?? throw new ArgumentNullException(nameof(oggStream)));
        }

        public bool HasNextPacket => _packets.Count > 0;

        public string LastError { get; private set; }

        /// <summary>Decodes the next audio packet into interleaved 16-bit PCM; null when none is left or it cannot be decoded.</summary>
        public short[] DecodeNextPacket()
        {
            if (_packets.Count == 0) return null;
            var packet = _packets.Dequeue();
            try
            {
                var frameSize = OpusPacketInfo.GetNumSamples(packet, _decoder.SampleRate);
                var pcm = new short[frameSize * _decoder.NumChannels];
                var decoded = _decoder.Decode(packet, 0, packet.Length, pcm, 0, frameSize, false);
                if (decoded < frameSize) Array.Resize(ref pcm, decoded * _decoder.NumChannels);
                return pcm;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return null;
            }
        }

        private void ReadPackets(Stream stream)
        {
            var reader = new BinaryReader(stream);
            var current = new MemoryStream();
            var packetIndex = 0;
            var header = new byte[27];
            while (ReadFully(stream, header, header.Length))
            {
                if (header[0] != 'O' || header[1] != 'g' || header[2] != 'g' || header[3] != 'S')
                {
                    throw new InvalidDataException("Not an Ogg page");
                }

                var segmentCount = header[26];
                var lacing = reader.ReadBytes(segmentCount);
                foreach (var segmentLength in lacing)
                {
                    var segment = reader.ReadBytes(segmentLength);
                    current.Write(segment, 0, segment.Length);
                    if (segmentLength < 255)
                    {
                        // Packets 0 and 1 are OpusHead and OpusTags.
                        if (packetIndex++ >= 2) _packets.Enqueue(current.ToArray());
                        current = new MemoryStream();
                    }
                }
            }
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            var read = 0;
            while (read < count)
            {
                var n = stream.Read(buffer, read, count - read);
                if (n == 0) return false;
                read += n;
            }

            return true;
        }
    }
}
