/*
 * Validator that passes only a non-null sequence of reference-type elements with no null in it.
 * Null, non-enumerable values and value-type sequences such as int[] fail the IEnumerable<object?>
 * test and are reported as an invalid type.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Common.Attributes;

public class NonNullElementsAttribute : ValidationAttribute
{
    protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
    {
        if (value is IEnumerable<object?> collection)
        {
            if (collection.Any(element => element is null))
            {
                return new ValidationResult($"Нельзя передавать null в качестве элемента массива {validationContext.DisplayName}");
            }
        }
        else
        {
            return new ValidationResult($"Недопустимый тип поля {validationContext.DisplayName}");
        }

        return ValidationResult.Success!;
    }
}
