/*
 * Validation attribute that rejects negative int, double or decimal values. Null and zero pass,
 * and any other type fails with an invalid-type message.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Common.Attrubutes
{
    public class NonNegativeAttribute : ValidationAttribute
    {
        private const string DefaultErrorMessage = "Значение поля {0} должно быть больше 0";

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var fieldName = validationContext.DisplayName;
            switch (value)
            {
            case null:
                return ValidationResult.Success;
            // The negative guards must come before the plain type cases below, which would
            // otherwise match first. For example, -1 fails here, while 0 falls through to success.
            case int intValue when intValue < 0:
            case double doubleValue when doubleValue < 0:
            case decimal decimalValue when decimalValue < 0:
                return new ValidationResult(GetErrorMessage(fieldName));
            case int:
            case double:
            case decimal:
                return ValidationResult.Success;
            // Other numeric types such as long or float land here, even when they are not
            // negative.
            default:
                return new ValidationResult($"Недопустимый тип значения поля {fieldName}.");
            }
        }

        private string GetErrorMessage(string fieldName)
        {
            // A custom ErrorMessage set on the attribute is returned as it is, without the field
            // name formatted in.
            return string.IsNullOrEmpty(ErrorMessage) ? string.Format(DefaultErrorMessage, fieldName) : ErrorMessage;
        }
    }
}
