/*
 * Successful outcomes of a postpay billing call; numbering starts at one, so zero is not a named
 * outcome.
 */
namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Postpay;

public enum PostpayBillSuccessType
{
    BillCreated = 1,
    BillIsNotNeeded = 2,
    DebtsAreNotExistForBilling = 3,
}
