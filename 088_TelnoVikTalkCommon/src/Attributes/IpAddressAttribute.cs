/*
 * Validates a property as an IPv4 address string. Null passes, a non-string fails, and a string
 * passes only if it parses to an address in the InterNetwork family.
 */
using System.ComponentModel.DataAnnotations;
using System.Net;
using System.Net.Sockets;

namespace TelnoVik.Talk.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IpAddressAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
        {
            if (value == null)
                return ValidationResult.Success;

            if (value is not string valueAsString)
                return new ValidationResult("Значение не является строкой");

            if (IPAddress.TryParse(valueAsString, out var address) && address.AddressFamily == AddressFamily.InterNetwork)
                return ValidationResult.Success;

            return new ValidationResult("Значение не является IPv4 адресом");
        }
    }
}
