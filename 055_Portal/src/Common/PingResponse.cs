namespace Portal.Common
{
    /// <summary>
    /// Answer to a service's ping; the permissions serializer writes it as JSON.
    /// </summary>
    public class PingResponse
    {
    }
}
