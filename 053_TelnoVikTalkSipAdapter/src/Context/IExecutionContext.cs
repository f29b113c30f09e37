/*
 * Per-request authorization check consulted by RegistrationApiKeyAttribute.
 */
namespace TelnoVik.Talk.SipAdapter.Context;

public interface IExecutionContext
{
    bool IsValidApiKey();
}
