/*
 * Reports a duplicate kiosk key as an EntityAlreadyExistsException, with the key under kioskKey in
 * the details and in both texts.
 */
using Microsoft.Extensions.Logging;
using TelnoVik.Talk.Common.ErrorCodes;
using TelnoVik.Talk.Common.Exceptions;

namespace TelnoVik.Talk.Kiosk.Exceptions;

public class KioskDaemonAlreadyExistsException : EntityAlreadyExistsException
{
    public KioskDaemonAlreadyExistsException(string kioskKey)
        : base(ErrorCodes.Kiosks.DaemonAlreadyExists, new Dictionary<string, object?> {{"kioskKey", kioskKey}}, $"Киоск уже существует {kioskKey}", LogLevel.Warning, "Киоск с ключом {kioskKey} уже существует", kioskKey)
    {
    }
}
