/*
 * Data-annotation validator that accepts null and any int, double or decimal of zero or more. It
 * rejects a negative value of those types with the custom ErrorMessage, or with the formatted
 * default if none is set. It rejects every other type, such as long or float.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Common.Attributes;

public class NonNegativeAttribute : ValidationAttribute
{
    private const string DefaultErrorMessage = "Значение поля {0} должно быть больше 0";

    protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
    {
        var displayName = validationContext.DisplayName;

        if (value is null)
        {
            return ValidationResult.Success!;
        }

        switch (value)
        {
            // The guarded cases come before the bare type cases, so -1 ends here with an error,
            // while 0 or 5 falls through to success.
            case int intValue when intValue < 0:
            case double doubleValue when doubleValue < 0:
            case decimal decimalValue when decimalValue < 0:
                return new ValidationResult(GetErrorMessage(displayName));

            case int:
            case double:
            case decimal:
                return ValidationResult.Success!;

            default:
                return new ValidationResult($"Недопустимый тип значения поля {displayName}.");
        }
    }

    private string GetErrorMessage(string fieldName)
    {
        return !string.IsNullOrEmpty(ErrorMessage) ? ErrorMessage : string.Format(DefaultErrorMessage, fieldName);
    }
}
