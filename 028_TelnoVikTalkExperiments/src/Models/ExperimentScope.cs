namespace TelnoVik.Talk.Experiments.Models;

public enum ExperimentScope
{
    /// Входная страница
    EntryPage,

    /// Запись конференции
    RecorderVersion,
    
    /// Pull-communication
    PullCommunication,
    
    /// Signal-server провайдер
    SignalServer,
    
    /// Доски
    Whiteboards,

    /// <summary>
    /// This is a marker for unparseable stored values; experiments with it are never enabled.
    /// </summary>
    Unknown,
}
