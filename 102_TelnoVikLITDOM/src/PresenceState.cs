namespace TelnoVik.LIT.DOM
{
    /// <summary>
    /// Presence of a node as a presence formula computes it. Actual is the state of a node that is there
    /// and must be: the same value as Imperative.
    /// </summary>
    public enum PresenceState
    {
        None,
        Possible,
        Imperative,
        Redundant,
        Actual = Imperative
    }
}
