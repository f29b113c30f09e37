/*
 * Makes a property required unless another property of the same object equals a given value. It
 * reads that other property by reflection and fails when its value differs and the validated value
 * is null.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Common.Attributes
{
    /// <summary>
    /// Several instances may sit on one property, and each checks its own condition.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class RequiredIfNotAttribute(string propertyName, object? propertyValue) : ValidationAttribute
    {
        protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
        {
            var instance = validationContext.ObjectInstance;
            var type = instance.GetType();
            // A misspelled name yields an error result here instead of an exception.
            var propertyInfo = type.GetProperty(_propertyName);
            if (propertyInfo == null)
                return new ValidationResult("Unknown property: " + _propertyName);
            var propertyValueActual = propertyInfo.GetValue(instance, null);
            // Object.Equals also covers nulls and boxed values: an expected boxed int 1 matches an
            // actual int 1, but not a long 1.
            if (!Equals(propertyValueActual, _propertyValue) && value == null)
                return new ValidationResult(ErrorMessage);
            return ValidationResult.Success;
        }

        private readonly string _propertyName = propertyName;
        private readonly object? _propertyValue = propertyValue;
    }
}
