using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace Backyard.Extensions.Validation
{
    /// <summary>
    /// Validates nested instance properties without recursion and joins each of the inner validations in a single result.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ValidateObjectAttribute : ValidationAttribute
    {
        /// <summary>
        /// Validates a nested instance, continues without breaking validation and
        /// joins each child validation result in a single <see cref="CompositeValidationResult"/> instance.
        /// </summary>
        /// <param name="value">The value to validate.</param>
        /// <param name="validationContext">The validation context.</param>
        protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
        {
            // A null nested object is valid here; whether it may be null is left to Required.
            if (value is null)
            {
                return ValidationResult.Success;
            }

            // A new context rooted at the nested value validates its members against that value
            // rather than against the parent.
            ValidationContext validationInstanceContext = new(value);

            List<ValidationResult> validationResults = [];

            // validateAllProperties runs every attribute, not only Required. The returned flag is
            // ignored, and the list count decides the outcome.
            Validator.TryValidateObject(value, validationInstanceContext, validationResults, validateAllProperties: true);

            if (validationResults.Count == 0)
            {
                return ValidationResult.Success;
            }

            // The message uses the parent's display name. A member name is attached only when the
            // context supplies one.
            var compositeValidationResult = new CompositeValidationResult(FormatErrorMessage(validationContext.DisplayName), validationContext.MemberName is string memberName ? [memberName] : null);

            validationResults.ForEach(compositeValidationResult.AddResult);

            return compositeValidationResult;
        }
    }
}
