/*
 * Pairs a success flag with the rejection details; Success is one shared instance with no error.
 */
namespace TelnoVik.Billy.Billing.ProvisioningApi.Models;

public class ActivateCodeResult
{
    public ActivateCodeResult(bool isSuccess, ActivateCodeResponse? error)
    {
        IsSuccess = isSuccess;
        Error = error;
    }

    public bool IsSuccess { get; }
    public ActivateCodeResponse? Error { get; }

    public static ActivateCodeResult Success { get; } = new(true, null);
}
