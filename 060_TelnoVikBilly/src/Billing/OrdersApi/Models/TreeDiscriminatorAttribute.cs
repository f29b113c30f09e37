/*
 * Empty attribute with no members, so only its presence can carry meaning.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models;

public class TreeDiscriminatorAttribute : Attribute
{
}
