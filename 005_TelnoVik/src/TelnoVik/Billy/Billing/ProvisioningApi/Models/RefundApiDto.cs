/*
 * Refund figures for a bill: the bill amount, the bill balance and the money to return.
 */
using System.Xml.Serialization;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Models;

public class RefundApiDto
{
    public decimal BillAmount { get; set; }
    public decimal BillBalance { get; set; }
    public decimal ReturnMoney { get; set; }
}
