/*
 * Attribute carrying a fixed integer product code, plus the constants that BillingProduct members
 * pass to it.
 */
using System;

namespace TelnoVik.Talk.Platform.Billing.Common.Domain;

public class BillingProductCodeAttribute(int productCode) : Attribute
{
    public int ProductCode { get; } = productCode;
}

public class BillingProductCodes
{
    public const int Vcs = 141;
    public const int Stream = 156;
    public const int Messenger = -1;
}
