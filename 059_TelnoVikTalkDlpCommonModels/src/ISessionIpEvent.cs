/*
 * Lets different events expose their session id and IP address uniformly.
 */
using System.Text.Json.Serialization;

namespace TelnoVik.Talk.Dlp.Common.Models;

public interface ISessionIpEvent
{
    string SessionId { get; }
    string IpAddress { get; }
}
