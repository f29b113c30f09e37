namespace Portal.Common
{
    /// <summary>
    /// Kind of a Portal event (EventBase.Type); no caller names a value, so it reads the service's number as is.
    /// </summary>
    public enum EventType
    {
    }
}
