/*
 * Reports that a user with the given calendar email already exists, as an
 * EntityAlreadyExistsException; the log text adds that the kiosk therefore cannot be changed.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions;

public class KioskUserAlreadyExistsException : EntityAlreadyExistsException
{
    public KioskUserAlreadyExistsException(string email)
        : base(ErrorCodes.Kiosks.UserAlreadyExists, new Dictionary<string, object?> {{"email", email}}, $"Пользователь с таким календарём уже существует {email}", LogLevel.Warning, "Киоск невозможно изменить - пользователь с календарём {email} уже существует", email)
    {
    }
}
