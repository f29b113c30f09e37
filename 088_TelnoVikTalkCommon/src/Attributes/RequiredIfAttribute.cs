/*
 * Conditional required check: it reads the named sibling property from the validated object by
 * reflection. It demands a non-null value only when that property equals the configured value;
 * otherwise any value, null included, passes.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace TelnoVik.Talk.Common.Attributes;

public class RequiredIfAttribute : ValidationAttribute
{
    private readonly string _propertyName;
    private readonly object _propertyValue;

    public RequiredIfAttribute(string propertyName, object propertyValue)
    {
        _propertyName = propertyName;
        _propertyValue = propertyValue;
    }

    protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
    {
        var instance = validationContext.ObjectInstance;
        // A name that matches no public property yields an error result instead of an exception.
        var propertyInfo = instance.GetType().GetProperty(_propertyName);

        if (propertyInfo == null)
        {
            return new(errorMessage: $"Unknown property: {_propertyName}");
        }

        var propertyValue = propertyInfo.GetValue(instance, null);
        // Equals(object, object) compares boxed values by type and value, so a bool property
        // against true matches, but an int 1 against a long 1 does not.
        if (!Equals(propertyValue, _propertyValue))
        {
            return ValidationResult.Success!;
        }

        if (value == null)
        {
            return new(errorMessage: ErrorMessage);
        }

        return ValidationResult.Success!;
    }
}
