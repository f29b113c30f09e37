namespace TelnoVik.Talk.Common.WebRtc.Configuration;

/// <summary>
/// How RTP sockets are bound relative to the SIP interface, and which address is announced for each
/// local SIP interface (Map).
/// </summary>
public class InterfaceConfiguration
{
    public bool BindToAllInterfaces { get; set; }
    public bool UseSameRtpInterfaceAsSip { get; set; }
    public bool UsePublicInterface { get; set; }
    public InterfaceMap[]? Map { get; set; }
}

public class InterfaceMap
{
    /// <summary>Local SIP interface address.</summary>
    public string? Interface { get; set; }

    /// <summary>Address announced in SDP for that interface.</summary>
    public string? Ip { get; set; }
}
