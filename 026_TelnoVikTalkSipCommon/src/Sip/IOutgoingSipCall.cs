/*
 * Adds to ISipCall a start step that reports whether it started, an optional error and a status
 * code, plus an early-media flag and rejection and ringing events.
 */
using System;
using System.Threading.Tasks;

using TelnoVik.Talk.Common.WebRtc;

namespace TelnoVik.Talk.Sip.Common.Sip;

public interface IOutgoingSipCall : ISipCall
{
    bool EnableEarlyMedia { get; }
    Task<(bool Started, string? Error, int StatusCode)> StartTryingConnection();
    event Action? OnRejected;
    event Action<string?>? OnRingingFailed;
    event Connected? OnRinging;
}
