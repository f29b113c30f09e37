namespace TelnoVik.Talk.Common.WebRtc.Rtcp;

// ReSharper disable once InconsistentNaming
public interface IReport
{
    /// <summary>
    /// Serialized RTCP report ready to be sent.
    /// </summary>
    byte[] GetBytes();
}
