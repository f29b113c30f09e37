/*
 * Validator that accepts only non-empty strings made of lowercase Latin letters, digits,
 * underscore and hyphen. Anything that is not a string, null included, fails as an invalid type.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace TelnoVik.Talk.Common.Attributes;

public class RoomNameValidationAttribute : ValidationAttribute
{
    /// <summary>
    /// The + quantifier makes an empty string fail. "room_1-a" passes, while "Room" or "room 1"
    /// fails.
    /// </summary>
    private readonly Regex _allowedLetters = new Regex(@"^[a-z0-9_-]+$", RegexOptions.Compiled);

    protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
    {
        if (value is not string strValue)
        {
            return new ValidationResult($"Недопустимый тип поля {validationContext.DisplayName}");
        }

        if (!_allowedLetters.IsMatch(strValue))
        {
            return new ValidationResult($"Поле {validationContext.DisplayName} имеет недопустимые символы. Можно использовать только латинские буквы и цифры в нижнем регистре");
        }

        return ValidationResult.Success!;
    }
}
