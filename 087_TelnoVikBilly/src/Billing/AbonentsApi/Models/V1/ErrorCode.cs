namespace TelnoVik.Billy.Billing.AbonentsApi.Models.V1;

/// <summary>
/// Machine code of an ErrorStatus, as the service sends it; no code is named by the client.
/// </summary>
public enum ErrorCode
{
}
