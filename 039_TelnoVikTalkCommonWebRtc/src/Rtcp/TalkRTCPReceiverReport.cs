/*
 * Builds a receiver report from an SSRC and a list of ReceiverReportBase entries such as
 * NackReceiverReport. GetBytes serialises each entry first so it can size the output. It then
 * writes the header with its length, the SSRC in network byte order, and the entries back to back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SIPSorcery.Net;
using SIPSorcery.Sys;

namespace TelnoVik.Talk.Common.WebRtc.Rtcp;

public class TalkRTCPReceiverReport
{
    public const int MIN_PACKET_SIZE = 8;

    public TalkRTCPReceiverReport(uint ssrc, List<ReceiverReportBase> receptionReports)
    {
        // The header count is taken from the list size here; later changes to the list alter the
        // bytes written but not this count. A null list gives a count of 0.
        Header = new RTCPHeader(RTCPReportTypesEnum.RR, receptionReports?.Count ?? 0);
        SSRC = ssrc;
        ReceptionReports = receptionReports;
    }

    public byte[] GetBytes()
    {
        // With no list the output is just the 8 bytes of header and SSRC, giving a length field of
        // 1.
        var count = ReceptionReports?.Count ?? 0;
        var reportList = new List<byte[]>(count);
        for (var index = 0; index < count; index++)
        {
            var bytes = ReceptionReports[index].GetBytes();
            reportList.Add(bytes);
        }

        // The header and SSRC take 8 bytes. One 16-byte NACK report gives 24 bytes and a length
        // field of 5.
        var output = new byte[8 + reportList.Sum(x => x.Length)];
        Header.SetLength((ushort)((output.Length / 4) - 1));
        Buffer.BlockCopy(Header.GetBytes(), 0, output, 0, 4);
        var pos = 4;
        if (BitConverter.IsLittleEndian)
            Buffer.BlockCopy(BitConverter.GetBytes(NetConvert.DoReverseEndian(SSRC)), 0, output, pos, 4);
        else
            Buffer.BlockCopy(BitConverter.GetBytes(SSRC), 0, output, pos, 4);
        pos += 4;
        foreach (var report in reportList)
        {
            Buffer.BlockCopy(report, 0, output, pos, report.Length);
            pos += report.Length;
        }

        return output;
    }

    public RTCPHeader Header;
    public uint SSRC;
    public List<ReceiverReportBase> ReceptionReports;
}
