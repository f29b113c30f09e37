/*
 * Validation attribute that fails when a collection holds a null element. It also fails when the
 * value is not a sequence of reference-typed elements.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Common.Attrubutes
{
    public class NonNullElementsAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // A null value does not match this pattern. Neither do value-type collections such as
            // List<int>, because covariance covers only reference types, so they get the
            // invalid-type result.
            if (value is IEnumerable<object?> collection)
            {
                if (collection.Any(element => element == null))
                    return new ValidationResult("Нельзя передавать null в качестве элемента массива " + validationContext.DisplayName);
            }
            else
            {
                return new ValidationResult("Недопустимый тип поля " + validationContext.DisplayName);
            }

            return ValidationResult.Success;
        }
    }
}
