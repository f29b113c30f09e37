/*
 * Validates that a property holds a string with at least one non-whitespace character, and names
 * the property's display name in each error.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Common.Attributes
{
    public class NotEmptyOrWhitespaceAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
        {
            if (value is string valueValue)
            {
                return valueValue switch
                    {
                        _ when string.IsNullOrWhiteSpace(valueValue) => new ValidationResult($"Параметр '{validationContext.DisplayName}' не может быть пустым."),
                        _ => ValidationResult.Success!,
                    };
            }
            // A null value also lands here, because the type pattern fails on null, so null is
            // reported as an invalid type rather than as empty.
            return new ValidationResult($"Недопустимый тип поля {validationContext.DisplayName}");
        }
    }
}
