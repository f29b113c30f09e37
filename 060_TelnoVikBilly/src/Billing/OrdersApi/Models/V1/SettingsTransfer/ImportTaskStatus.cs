/*
 * Import task states; Undefined is 0, so an unset field reads as Undefined.
 */
using TelnoVik.Billy.Billing.OrdersApi.Models.V0.Abonents;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V1.SettingsTransfer
{
    public enum ImportTaskStatus
    {
        Undefined = 0,
        Pending = 1,
        InProcess = 2,
        Finished = 3,
        Error = 4
    }
}
