namespace TelnoVik.Talk.Broadcasting.Domain;

/// <summary>
/// Host name and port of a server a broadcasting task talks to (SIP gateway, relay).
/// </summary>
public readonly record struct HostAddress(string HostName, int Port)
{
    public override string ToString() => $"{HostName}:{Port}";
}
