/*
 * Attribute holding a custom schema id string, set at construction and read-only afterwards.
 */
using System;

namespace TelnoVik.Billy.Billing.OrdersApi.Models;

public class CustomSchemaIdAttribute : Attribute
{
    public string CustomSchemaId { get; }

    public CustomSchemaIdAttribute(string customSchemaId)
    {
        CustomSchemaId = customSchemaId;
    }
}
