/*
 * Produces Talk API senders, either plain or with a throttling setup.
 */
namespace TelnoVik.Talk.Client.Common;

public interface IApiSenderFactory
{
    ITalkApiSender Create();
    ITalkApiSender CreateClientWithThrottling(int capacityPerCore, int queueLimit, TimeSpan? throttlingDeadline);
}
