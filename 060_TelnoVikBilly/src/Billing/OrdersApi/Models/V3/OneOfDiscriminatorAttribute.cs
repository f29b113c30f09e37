/*
 * Marker attribute with no data; it can be applied to properties only.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models.V3;

[AttributeUsage(AttributeTargets.Property)]
public class OneOfDiscriminatorAttribute : Attribute
{
}
