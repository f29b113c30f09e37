/*
 * Splits an H.264 Annex B access unit into NAL units at its start codes and packs them into RTP
 * packets. A NAL unit of up to 1200 bytes goes out whole in one packet, and a larger one is cut
 * into FU-A fragments. GetRtpPacketFromFrame drives the flow: ParseNals slices the frame,
 * RtpPacketFromNal builds each payload, FillH264RtpHeader writes the two fragment header bytes,
 * and CreatePacket stamps each packet with the fixed SSRC, the payload type, the caller's
 * timestamp and a sequence number. The sequence counter is the only field that changes across
 * calls, and it is advanced by compare-and-swap from a random starting value.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Extensions.Logging;
using SIPSorcery.Net;
using SIPSorcery.Sys;

namespace TelnoVik.Talk.SipGateway.Transcoding
{
    public class H264FrameErrorCorrection
    {
        private readonly ILogger     _logger;
        private readonly int         _payloadTypeId;
        private readonly uint        _ssrc;
        private          uint        _timestamp;
        private const    int         RTP_MAX_PAYLOAD       = 1200;
        private const    int         H264RtpHeaderLength   = 2; /* https://tools.ietf.org/html/rfc6184#section-5.3 */
        /// <summary>
        /// Holds the next sequence number to hand out; GetNextSeqNum returns it and stores its
        /// successor, wrapping from 65535 to 0.
        /// </summary>
        private          int         m_seqNum              = 0;

        public H264FrameErrorCorrection(ILogger logger, int payloadTypeID, uint ssrc)
        {
            _logger        = logger;
            _payloadTypeId = payloadTypeID;
            _ssrc          = ssrc;

            m_seqNum = Convert.ToUInt16(Crypto.GetRandomInt(0, 65535));
        }

        public List<RTPPacket> GetRtpPacketFromFrame(byte[] frame, uint rtpTimestamp)
        {
            var result = new List<RTPPacket>();
            // Each NAL unit's IsLast flag feeds the marker bit, so only the final packet of the
            // last NAL unit can carry the marker.
            foreach (var memoryNal in ParseNals(frame.AsMemory(0, frame.Length)))
                result.AddRange(RtpPacketFromNal(rtpTimestamp, memoryNal.NAL, memoryNal.IsLast));

            return result;
        }

        private struct H264MemoryNal
        {
            public Memory<byte> NAL { get; }
            public bool IsLast { get; }

            public H264MemoryNal(Memory<byte> nal, bool isLast)
            {
                NAL = nal;
                IsLast = isLast;
            }
        }

        private IEnumerable<RTPPacket> RtpPacketFromNal(uint rtpTimestamp, Memory<byte> nal, bool isLastNal)
        {
            var nal0 = nal.Span[0];  /* The first byte contains the H264 NAL unit type. */
            // A NAL unit that fits keeps its own header byte as the first payload byte of a single
            // packet.
            if (nal.Length <= RTP_MAX_PAYLOAD)
            {
                var payload     = new byte[nal.Length];
                var markerBit   = isLastNal ? 1 : 0;
                nal.CopyTo(payload);
                yield return CreatePacket(payload, markerBit, rtpTimestamp);
            }
            else
            {
                /* Skip the NAL unit type byte. It will be carried in the FU headers. */
                nal = nal.Slice(1);  

                /* https://tools.ietf.org/html/rfc6184#section-5.8. */
                for (int index = 0; (index * RTP_MAX_PAYLOAD) < nal.Length; index++)
                {
                    var offset      = index * RTP_MAX_PAYLOAD;
                    // Worked example: a 2501-byte NAL unit becomes 2500 bytes after its header is
                    // dropped, giving fragments at offsets 0, 1200 and 2400 with sizes 1200, 1200
                    // and 100; the third is the last because 3 * 1200 >= 2500.
                    var payloadSize = ((index + 1) * RTP_MAX_PAYLOAD < nal.Length) ? RTP_MAX_PAYLOAD : nal.Length - (index * RTP_MAX_PAYLOAD);
                    var isFirstPacket = index == 0;
                    var isLastPacket = (index + 1) * RTP_MAX_PAYLOAD >= nal.Length;

                    int markerBit   = isLastNal && isLastPacket ? 1 : 0;
                    // The first two bytes are reserved for the FU indicator and FU header, so the
                    // fragment data is copied in from offset 2.
                    var buffer      = new byte[payloadSize + H264RtpHeaderLength];

                    FillH264RtpHeader(nal0, isFirstPacket, isLastPacket, buffer);
                    nal.Slice(offset, payloadSize).CopyTo(buffer.AsMemory(2, payloadSize));

                    yield return CreatePacket(buffer, markerBit, rtpTimestamp);
                }
            }
        }

        private void FillH264RtpHeader(byte nal0, bool isFirstPacket, bool isFinalPacket, byte[] buffer)
        {
            byte rtpPacketTypePadding   = 28;
            byte nalPacketType          = (byte) (nal0 & 0x1f); 
            // The FU indicator keeps the top three bits of the NAL header (the forbidden and
            // importance bits) and sets type 28 (FU-A). For example, a header byte of 0x65 gives
            // 0x60 + 28 = 0x7C, and the FU header carries type 5.
            byte firstByteRtp           = (byte) ((byte) (nal0 & 0xe0) + rtpPacketTypePadding);
            byte secondByteRtp          = nalPacketType;
            // The first fragment gets the start bit (0x80). A later final fragment gets the end
            // bit (0x40), and middle fragments get neither.
            if (isFirstPacket)
            {
                secondByteRtp = (byte) (secondByteRtp + (1 << 7));
            }
            else if (isFinalPacket)
            {
                secondByteRtp = (byte) (secondByteRtp + (1 << 6));
            }
            
            buffer[0] = firstByteRtp;    /* Byte 0 of the H264 RTP header   */
            buffer[1] = secondByteRtp;   /* Byte 1 of the H264 RTP header   */
        }

        /// <summary>
        /// A new sequence number is drawn on every call, so numbers follow the order in which the
        /// packet iterator is enumerated.
        /// </summary>
        private RTPPacket CreatePacket(byte[] payload, int markerBit, uint rtpTimestamp) =>
            new RTPPacket() {
                Header = {
                    SyncSource     =    _ssrc,
                    SequenceNumber =    GetNextSeqNum(),
                    Timestamp      =    rtpTimestamp,
                    MarkerBit      =    markerBit,
                    PayloadType    =    _payloadTypeId,
                    PayloadSize    =    payload.Length,
                },
                Payload = payload
            };

        private List<H264MemoryNal> ParseNals(Memory<byte> accessUnit)
        {
            int zerosCount = 0; /* A start code 0x000001 or 0x00000001 marks the start of the next NAL. */
            var result = new List<H264MemoryNal>();
            int currentNalStart = 0;
            var span = accessUnit.Span;
            for (int i = 0; i < span.Length; i++)
            {
                if (span[i] == 0)
                {
                    zerosCount++;
                }
                else if (span[i] == 1 && zerosCount >= 2)
                {
                    int currentNalEnd = i + 1;
                    // This skips the empty region in front of a leading start code. For a frame
                    // that begins 00 00 00 01, at i = 3 the span is 4 bytes, so nothing is added
                    // and the next NAL unit starts at byte 4.
                    if (currentNalEnd - currentNalStart > 4)
                    {
                        // The start code that ends this NAL unit is trimmed off: 3 bytes after
                        // exactly two zeros, otherwise 4.
                        var nalSize = (currentNalEnd - (zerosCount == 2 ? 3 : 4)) - currentNalStart;
                        var isLast = currentNalStart + nalSize == span.Length;
                        result.Add(new H264MemoryNal(accessUnit.Slice(currentNalStart, nalSize), isLast));
                    }

                    currentNalStart = currentNalEnd;
                    zerosCount = 0;
                }
                else
                {
                    zerosCount = 0;
                }
            }

            // The bytes after the last start code form the final NAL unit, and it is always
            // flagged as last.
            if (currentNalStart < span.Length)
                result.Add(new H264MemoryNal(accessUnit.Slice(currentNalStart), true));

            return result;
        }

        private ushort GetNextSeqNum()
        {
            // The method reads the counter, computes the successor, and installs it only if no
            // other thread changed the counter meanwhile. On a clash it retries with the fresh
            // value, and it throws after 10 failed attempts. It returns the value from before the
            // increment.
            int snapshot = this.m_seqNum;
            int seqNum   = 0;
            int retries  = 0;

            do
            {
                if((++retries) > 10)
                    throw new ApplicationException("GetNextSeqNum did not return an the next SeqNum due to concurrent updates from other threads within 10 attempts.");

                seqNum = snapshot;
                int newValue;
                if (snapshot < ushort.MaxValue)
                {
                    newValue = (ushort)(snapshot + 1);
                }
                else
                {
                    newValue = 0;
                }
                snapshot = Interlocked.CompareExchange(ref m_seqNum, newValue, seqNum);
            }
            while (seqNum != snapshot);

            return (ushort)seqNum;
        }
    }
}
