namespace TelnoVik.Talk.Common.WebRtc.Extensions;

/// <summary>
/// Bit packing of RTCP feedback fields.
/// </summary>
public static class BitExtensions
{
    /// <summary>
    /// Generic NACK bitmask of lost packets following the PID (RFC 4585 6.2.1): the lowest count bits
    /// are set, at most 16.
    /// </summary>
    public static ushort CreateBLPMask(this int count)
    {
        if (count <= 0)
            return 0;
        return count >= 16 ? ushort.MaxValue : (ushort)((1 << count) - 1);
    }

    /// <summary>
    /// TMMBR FCI second word (RFC 5104 4.2.1.1): 6-bit exponent, 17-bit mantissa, measured overhead 0.
    /// </summary>
    public static void CreateTMMBR(uint bitrate, out uint tmmbr)
    {
        var (exponent, mantissa) = Split(bitrate, 17);
        tmmbr = (exponent << 26) | (mantissa << 9);
    }

    /// <summary>
    /// REMB bitrate field (draft-alvestrand-rmcat-remb 2.2): 6-bit exponent over an 18-bit mantissa, in
    /// the low 24 bits.
    /// </summary>
    public static uint CreateRemb(this uint bitrate)
    {
        var (exponent, mantissa) = Split(bitrate, 18);
        return (exponent << 18) | mantissa;
    }

    private static (uint exponent, uint mantissa) Split(uint value, int mantissaBits)
    {
        uint exponent = 0;
        while (value >= 1u << mantissaBits)
        {
            value >>= 1;
            exponent++;
        }

        return (exponent, value);
    }
}
