/*
 * Marks JsonConverter types that NewtonsoftJsonSerializer creates and registers at construction.
 */
using System;

namespace TelnoVik.Billy.Core.Serialization
{
    internal class ConverterRegistrationAttribute : Attribute
    {
    }
}
