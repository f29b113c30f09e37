/*
 * Exception raised by the client's find-or-create logic, carrying only a message.
 */
using JetBrains.Annotations;

namespace TelnoVik.Billy.AbonentsApi.Client;

[PublicAPI]
public class AbonentsApiClientException : AggregateException
{
    public AbonentsApiClientException(string message)
        : base(message)
    {
    }
}
