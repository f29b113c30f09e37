/*
 * Postpay outcome records: a success type with a half-open interval, inclusive at its start and
 * exclusive at its end.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3.Postpay;

[Serializable]
public record PostpayResult(ArbitraryInterval ArbitraryInterval, PostpayBillSuccessType SuccessType);

[Serializable]
public record ArbitraryInterval(DateTimeOffset InclusiveBeginDate, DateTimeOffset ExclusiveEndDate);
