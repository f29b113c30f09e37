/*
 * Validation attribute that makes a property required only when another property of the same
 * object equals a given value. It looks up that property by reflection at validation time.
 */
using System.ComponentModel.DataAnnotations;

namespace TelnoVik.Talk.Common.Attrubutes
{
    public class RequiredIfAttribute : ValidationAttribute
    {
        private readonly string _propertyName;
        private readonly object? _propertyValue;

        public RequiredIfAttribute(string propertyName, object? propertyValue)
        {
            _propertyName = propertyName;
            _propertyValue = propertyValue;
        }

        protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
        {
            var instance = validationContext.ObjectInstance;
            var prop = instance.GetType().GetProperty(_propertyName);
            // A misspelled property name produces a validation failure naming it, not an
            // exception.
            if (prop == null)
                return new ValidationResult("Unknown property: " + _propertyName);
            var propVal = prop.GetValue(instance, null);
            // object.Equals compares boxed values, so an enum property never equals a plain int
            // argument. Only null counts as missing, so an empty string passes.
            if (Equals(propVal, _propertyValue) && value == null)
                return new ValidationResult(ErrorMessage);
            return ValidationResult.Success;
        }
    }
}
