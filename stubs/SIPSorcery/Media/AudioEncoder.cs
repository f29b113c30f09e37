// Stand-in for SIPSorcery.Media.AudioEncoder (SIPSorcery is not served by any registry), written from part 043's calls:
// PCM <-> G.711 (PCMU mu-law, PCMA A-law, ITU-T G.711 segment coding) and 16-bit linear PCM. G.722 is not coded here.
using System;
using SIPSorceryMedia.Abstractions;

namespace SIPSorcery.Media
{
    public class AudioEncoder
    {
        private const int MuLawBias = 0x84;
        private const int MuLawClip = 32635;

        /// <param name="includeLinearFormats">Kept for the callers' signature; L16 is always understood.</param>
        public AudioEncoder(bool includeLinearFormats = false)
        {
        }

        public byte[] EncodeAudio(short[] pcm, AudioFormat format)
        {
            switch (format.Codec)
            {
                case AudioCodecsEnum.PCMU:
                {
                    var result = new byte[pcm.Length];
                    for (var i = 0; i < pcm.Length; i++) result[i] = LinearToMuLaw(pcm[i]);
                    return result;
                }
                case AudioCodecsEnum.PCMA:
                {
                    var result = new byte[pcm.Length];
                    for (var i = 0; i < pcm.Length; i++) result[i] = LinearToALaw(pcm[i]);
                    return result;
                }
                // L16 is copied in the machine's own byte order, so on little-endian hardware it
                // comes out the same as PCM_S16LE; SIPSorcery's AudioEncoder writes L16 in network
                // (big-endian) byte order.
                case AudioCodecsEnum.L16:
                case AudioCodecsEnum.PCM_S16LE:
                {
                    var result = new byte[pcm.Length * 2];
                    Buffer.BlockCopy(pcm, 0, result, 0, result.Length);
                    return result;
                }
                // G722 reaches this throw here, and in DecodeAudio too, while SIPSorcery's
                // AudioEncoder encodes and decodes G.722.
                default:
                    throw new ApplicationException($"Audio format {format.Codec} cannot be encoded.");
            }
        }

        public short[] DecodeAudio(byte[] encoded, AudioFormat format)
        {
            switch (format.Codec)
            {
                case AudioCodecsEnum.PCMU:
                {
                    var result = new short[encoded.Length];
                    for (var i = 0; i < encoded.Length; i++) result[i] = MuLawToLinear(encoded[i]);
                    return result;
                }
                case AudioCodecsEnum.PCMA:
                {
                    var result = new short[encoded.Length];
                    for (var i = 0; i < encoded.Length; i++) result[i] = ALawToLinear(encoded[i]);
                    return result;
                }
                // The bytes are read back in the machine's byte order, where SIPSorcery reads L16
                // as big-endian; an odd trailing byte is dropped.
                case AudioCodecsEnum.L16:
                case AudioCodecsEnum.PCM_S16LE:
                {
                    var result = new short[encoded.Length / 2];
                    Buffer.BlockCopy(encoded, 0, result, 0, result.Length * 2);
                    return result;
                }
                default:
                    throw new ApplicationException($"Audio format {format.Codec} cannot be decoded.");
            }
        }

        public static byte LinearToMuLaw(short sample)
        {
            var sign = (sample >> 8) & 0x80;
            int magnitude = sign != 0 ? -sample : sample;
            if (magnitude > MuLawClip) magnitude = MuLawClip;
            magnitude += MuLawBias;
            var exponent = 7;
            for (var mask = 0x4000; (magnitude & mask) == 0 && exponent > 0; mask >>= 1) exponent--;
            var mantissa = (magnitude >> (exponent + 3)) & 0x0F;
            return (byte)~(sign | (exponent << 4) | mantissa);
        }

        public static short MuLawToLinear(byte mulaw)
        {
            int value = ~mulaw;
            var sign = value & 0x80;
            var exponent = (value >> 4) & 0x07;
            var mantissa = value & 0x0F;
            var magnitude = (((mantissa << 3) + MuLawBias) << exponent) - MuLawBias;
            return (short)(sign != 0 ? -magnitude : magnitude);
        }

        public static byte LinearToALaw(short sample)
        {
            var sign = sample >= 0 ? 0x80 : 0x00;
            int magnitude = sample >= 0 ? sample : -sample - 1;
            if (magnitude > 32767) magnitude = 32767;
            byte value;
            if (magnitude < 256)
            {
                value = (byte)(magnitude >> 4);
            }
            else
            {
                var exponent = 7;
                for (var mask = 0x4000; (magnitude & mask) == 0 && exponent > 1; mask >>= 1) exponent--;
                var mantissa = (magnitude >> (exponent + 3)) & 0x0F;
                value = (byte)((exponent << 4) | mantissa);
            }

            return (byte)((value | sign) ^ 0x55);
        }

        public static short ALawToLinear(byte alaw)
        {
            var value = alaw ^ 0x55;
            var sign = value & 0x80;
            var exponent = (value >> 4) & 0x07;
            var mantissa = value & 0x0F;
            int magnitude = exponent == 0
                ? (mantissa << 4) + 8
                : ((mantissa << 4) + 0x108) << (exponent - 1);
            return (short)(sign != 0 ? magnitude : -magnitude);
        }
    }
}
