/*
 * Declares an empty attribute with no members, usable only as a marker.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models;

public class EnableOneOffForPolymorphismAttribute : Attribute
{
}
