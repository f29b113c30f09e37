using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models;

/// <summary>
/// A marker with no data on the property that names the concrete type, as TreeDiscriminator does
/// for the JSON reader.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class OneOfDiscriminatorAttribute : Attribute
{
}
