/*
 * Websocket control messages for pause, resume, stop and immutability changes, all sharing one
 * base that carries domain, room and session hall.
 */
using MassTransit;

namespace TelnoVik.Talk.Recordings.Events.Websockets;

public class PauseRecordingEvent : RecordingEventBase;

/// <summary>
/// ExcludeFromTopology stops MassTransit from creating a broker entity for this abstract base, so
/// only the concrete event types get one.
/// </summary>
[ExcludeFromTopology]
public abstract class RecordingEventBase
{
    public string DomainId { get; init; } = string.Empty;
    public string RoomName { get; init; } = string.Empty;
    public string SessionHall { get; init; }
}

public class ResumeRecordingEvent : RecordingEventBase;

public class SetImmutableRecordingEvent : RecordingEventBase;

public class StopRecordingEvent : RecordingEventBase;

public class UnsetImmutableRecordingEvent : RecordingEventBase;
